/*
 * Two-valued result that tells whether a dragged item may be dropped.
 */
namespace BConstructor.Helpers.DaDHelper
{
    public enum DropState
    {
       CanDrop,
       CannotDrop
    }
}
