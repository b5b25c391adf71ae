/*
 * A private exception nested in BodyCommandBuilder that carries a message and the exception that
 * caused it, handing both unchanged to the ApplicationException base constructor.
 */
using System;

using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Graphic.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer.Data;

using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// コマンドビルダ基底クラスです。
    /// </summary>
    public partial class BodyCommandBuilder : CommandBuilder
    {
        private partial class BodyCommandBuilderException : ApplicationException
        {
            public BodyCommandBuilderException(string sMessage, Exception oInnerException)
                : base(sMessage, oInnerException) { }
        }

    }
}
