namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A parameter as a workspace defines it.
    /// </summary>
    public class ParameterData : Parameter
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ParameterData(string name)
        {
            Name = name;
        }
    }
}
