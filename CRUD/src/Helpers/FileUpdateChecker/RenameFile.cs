namespace CRUD.Helpers.FileUpdateChecker
{
    /// <summary>
    /// Rename file.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    public delegate void RenameFile(object sender, FileChangeEventArgs e);
}
