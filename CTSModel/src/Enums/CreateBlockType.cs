namespace CTSModel.Enums
{
    /// <summary>
    /// No explicit values, so members are numbered by position. Inserting one shifts the later
    /// numbers.
    /// </summary>
    public enum CreateBlockType
    {
        AddNewStep,
        EditStep,
        AddCancelBlock,
        EditCancelBlock,
        InsertStepBefore,
        InsertStepAfter,
        /// <summary>
        /// Picks a single indicator for a limit.
        /// </summary>
        Indicator
    }
}
