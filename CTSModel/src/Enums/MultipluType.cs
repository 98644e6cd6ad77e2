/*
 * Four MultipluType kinds; Unknow is the zero value an unset field holds.
 */
namespace CTSModel.Enums
{
    public enum MultipluType
    {
        Unknow = 0,
        BlockByBlock = 1,
        OrGroupByBlock = 2,
        OrGroupByOrGroup = 3
    }
}
