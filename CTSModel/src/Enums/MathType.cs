/*
 * Arithmetic operation selector, with None as the zero default value.
 */
namespace CTSModel.Enums
{
    public enum MathType
    {
        None = 0,
        Plus = 1,
        Minus = 2,
        Multiply = 3,
        Divide = 4
    }
}
