/*
 * Save target, Tester, File or SaveAs; no JSON converter is attached.
 */
namespace CTSModel.Enums
{
    public enum SaveType
    {
        Tester = 0,
        File = 1,
        SaveAs = 2
    }
}
