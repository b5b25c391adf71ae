namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Sort key of file history
    /// </summary>
    public enum EnumFileHistorySortKey
    {
        /// <summary>
        /// Upadte time of file
        /// </summary>
        UpdateTime,

        /// <summary>
        /// Title of file
        /// </summary>
        Title,

        /// <summary>
        /// Comment of file
        /// </summary>
        Comment,

        /// <summary>
        /// User name of file
        /// </summary>
        UserName,

        /// <summary>
        /// Computr name of file
        /// </summary>
        ComputerName,

        /// <summary>
        /// OS of file
        /// </summary>
        OS,

        /// <summary>
        /// Prog of file
        /// </summary>
        Program,        
       
    }
}
