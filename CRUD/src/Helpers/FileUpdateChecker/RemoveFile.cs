namespace CRUD.Helpers.FileUpdateChecker
{
    /// <summary>
    /// Remove file.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    public delegate void RemoveFile(object sender, FileChangeEventArgs e);
}
