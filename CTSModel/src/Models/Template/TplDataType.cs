namespace CTSModel.Models.Template
{
    /// <summary>
    /// An input parameter of a custom indicator. IsString puts the value in quotes in the iCustom
    /// call.
    /// </summary>
    public class TplDataType
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public bool IsString { get; set; }
    }
}
