namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// ML Components handled by the engine
    /// </summary>
    public enum MLComponentOutputTypes
    {
        /// <summary>
        /// Layout Data
        /// </summary>
        Layout,
        /// <summary>
        /// Header Data
        /// </summary>
        Head,
        /// <summary>
        /// Footer data
        /// </summary>
        Tail
    }
    /// <summary>
    /// Types of speeds valid for each command
    /// </summary>
    public enum MLComponentSpeedTypes
    {
        /// <summary>
        /// SPEED:L
        /// </summary>
        None,
        /// <summary>
        /// Layout data
        /// </summary>
        Layout,
        /// <summary>
        /// Data for each item
        /// </summary>
        Component
    }
    /// <summary>
    /// Valid depths for each command
    /// </summary>
    public enum MLComponentDarknessTypes
    {
        /// <summary>
        /// DARKNESS:L
        /// </summary>
        None,
        /// <summary>
        /// Layout data
        /// </summary>
        Layout,
        /// <summary>
        /// Data for each item
        /// </summary>
        Component
    }
    /// <summary>
    /// valid for each command FORMOVERLAY timing.
    /// </summary>
    public enum MLComponentFormoverlayTypes
    {
        /// <summary>
        /// FORMOVERLAY none
        /// </summary>
        None,
        /// <summary>
        /// FORMOVERLAY:S;
        /// </summary>
        Save,
        /// <summary>
        /// FORMOVERLAY:L;
        /// </summary>
        Load,
        /// <summary>
        /// FORMOVERLAY:A;
        /// </summary>
        Auto
    }
}
