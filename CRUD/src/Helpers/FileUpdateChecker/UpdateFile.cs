namespace CRUD.Helpers.FileUpdateChecker
{
    /// <summary>
    /// Update file.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    public delegate void UpdateFile(object sender, FileChangeEventArgs e);
}
