namespace CTSModel.Models.Code
{
    /// <summary>
    /// A parameter of a coded method. Type 0 to 3 stands for int, double, bool and string.
    /// </summary>
    public class MethodParams
    {
        public string Name { get; set; }
        public int Type { get; set; }
    }
}
