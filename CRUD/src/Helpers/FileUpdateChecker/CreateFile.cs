namespace CRUD.Helpers.FileUpdateChecker
{
    /// <summary>
    /// Create file.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    public delegate void CreateFile(object sender, FileChangeEventArgs e);
}
