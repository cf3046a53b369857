namespace org.torletix.controls.annotation
{
    /// <summary>
    /// all columns marked with this attribute are variable columns (with non restricted values) 
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class VariableDataColumn : System.Attribute
    {
        /// <summary>
        /// all columns marked with this attribute are variable columns (with non restricted values) 
        /// </summary>
        public VariableDataColumn()
            : base()
        {

        }



    }
}
