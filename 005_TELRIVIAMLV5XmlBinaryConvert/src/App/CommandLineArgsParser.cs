/*
 * Turns the process command line into a file type, a conversion mode, an overwrite flag and one
 * source path. The constructor runs its stages in a fixed order: the help check, joining a split
 * "/T TYPE" pair, then type, mode, overwrite and path. Each stage blanks the arguments it accepts
 * to string.Empty, so later stages see only what is left. The path stage must run last, because
 * switches such as "/X2B" have a valid file-name part and would otherwise be counted as paths.
 * Index 0, the executable, is always skipped.
 */
using System.Collections.Generic;
using System.IO;

namespace TELRIVIA.MLV5.XmlBinaryConvert.App
{
    /// <summary>
    /// Pairs an enum value, stored as int, with its switch text. The parsers compare arg.ToUpper()
    /// with command, so command must be written in upper case to ever match.
    /// </summary>
    struct EnumConverter
    {
        public int index;
        public string command;

        public EnumConverter(int i, string c)
        {
            index = i;
            command = c;
        }
    }

    class CommandLineArgsParser
    {
        #region [Properties]

        /// <summary>
        /// 変換対象のファイルの種類
        /// </summary>
        public EnumConvertFileType FileType
        {
            get
            {
                return _fileType;
            }
        }

        /// <summary>
        /// 変換対象のファイルのパス名
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
        }

        /// <summary>
        /// 変換モード
        /// </summary>
        public EnumConvertMode Mode
        {
            get
            {
                return _mode;
            }
        }

        /// <summary>
        /// ファイルが既に存在する場合に上書きするかどうか
        /// </summary>
        public bool Overwritable
        {
            get
            {
                return _overwrite;
            }
        }

        /// <summary>
        /// ヘルプが要求されているかどうか
        /// </summary>
        public bool Help
        {
            get
            {
                return _help;
            }
        }

        /// <summary>
        /// 実行可能かどうか
        /// </summary>
        public bool Convertible
        {
            get
            {
                // Path stays empty when ParsePath found no candidate or more than one. A
                // conflicting or unrecognised type or mode leaves that value Unknown.
                return _fileType != EnumConvertFileType.Unknown && _mode != EnumConvertMode.Unknown && _path != string.Empty;
            }
        }
        #endregion

        #region [fields]
        private EnumConvertFileType _fileType;
        private string _path;
        private EnumConvertMode _mode;
        private bool _overwrite;
        private bool _help;

        /// <summary>
        /// Lookup tables filled by Initialize. The type table holds the five concrete file types;
        /// Unknown and Other are never listed.
        /// </summary>
        private EnumConverter[] _typeConverter;
        private EnumConverter[] _modeConverter;
        #endregion

        /// <summary>
        /// The bool results of the Parse stages are ignored here. Callers read the outcome only
        /// through the properties.
        /// </summary>
        public CommandLineArgsParser()
        {
            Initialize();

            string[] args = System.Environment.GetCommandLineArgs();

            // When help is requested or no arguments were given, parsing stops with every field at
            // its default. Convertible is then false.
            if (ParseHelp(ref args))
            {
                return;
            }

            // Must run before ParseFileType so that "/t fontlist" becomes "/t:fontlist" and
            // matches "/T:FONTLIST" after ToUpper.
            RestructArgs(ref args);

            ParseFileType(ref args);
            ParseMode(ref args);
            ParseOverwrite(ref args);
            ParsePath(ref args);
        }

        private void Initialize()
        {
            _fileType = EnumConvertFileType.Unknown;
            _path = string.Empty;
            _mode = EnumConvertMode.Unknown;
            _overwrite = false;
            _help = false;

            _typeConverter = new EnumConverter[5];
            _typeConverter[0] = new EnumConverter((int)EnumConvertFileType.PrinterList, "/T:PRINTERLIST");
            _typeConverter[1] = new EnumConverter((int)EnumConvertFileType.FontList, "/T:FONTLIST");
            _typeConverter[2] = new EnumConverter((int)EnumConvertFileType.SymbolList, "/T:SYMBOLLIST");
            _typeConverter[3] = new EnumConverter((int)EnumConvertFileType.PrinterInfo, "/T:PRINTERINFO");
            _typeConverter[4] = new EnumConverter((int)EnumConvertFileType.CommonSettings, "/T:COMMONSETTINGS");

            _modeConverter = new EnumConverter[2];
            _modeConverter[0] = new EnumConverter((int)EnumConvertMode.XML2Bin, "/X2B");
            _modeConverter[1] = new EnumConverter((int)EnumConvertMode.Bin2XML, "/B2X");
        }

        private bool ParseHelp(ref string[] args)
        {
            _help = false;

            // A length of 1 means only the executable path is present.
            if (args.Length <= 1)
            {
                _help = true;
                return _help;
            }

            string help = "/?";
            for (int i = 1; i < args.Length; i++)
            {
                // The comparison is exact; "/?" has no letters, so case cannot matter. Repeats are
                // allowed and each one is blanked.
                if (args[i] == help)
                {
                    args[i] = string.Empty;
                    _help = true;
                }
            }
            return _help;
        }

        private EnumConvertFileType ParseFileType(string arg)
        {
            foreach (EnumConverter item in _typeConverter)
            {
                if (arg.ToUpper() == item.command)
                {
                    return (EnumConvertFileType)System.Enum.ToObject(typeof(EnumConvertFileType), item.index);
                }
            }
            // An unlisted value such as "/T:FOO" becomes Other. It is still blanked, so the path
            // stage does not take it as a path, but it is rejected afterwards.
            if (arg.ToUpper().StartsWith("/T:"))
            {
                return EnumConvertFileType.Other;
            }
            return EnumConvertFileType.Unknown;
        }

        private bool ParseFileType(ref string[] args)
        {
            EnumConvertFileType parseType = EnumConvertFileType.Unknown;

            _fileType = EnumConvertFileType.Unknown;

            for (int i = 1; i < args.Length; i++)
            {
                parseType = ParseFileType(args[i]);

                if (parseType != EnumConvertFileType.Unknown)
                {
                    args[i] = string.Empty;

                    // Repeating the same type is accepted. A different second type, as in
                    // "/T:FONTLIST /T:SYMBOLLIST", resets to Unknown and stops the loop, so later
                    // type arguments stay unblanked.
                    if (_fileType == EnumConvertFileType.Unknown)
                    {
                        _fileType = parseType;
                    }
                    else if (parseType != _fileType)
                    {
                        _fileType = EnumConvertFileType.Unknown;
                        return false;
                    }
                }
            }
            // Other is only a marker for a consumed but unknown type, so it is turned into Unknown
            // before the result is reported.
            if (_fileType == EnumConvertFileType.Other)
            {
                _fileType = EnumConvertFileType.Unknown;
            }

            return _fileType != EnumConvertFileType.Unknown;
        }

        private EnumConvertMode ParseMode(string arg)
        {
            foreach (EnumConverter item in _modeConverter)
            {
                if (arg.ToUpper() == item.command)
                {
                    return (EnumConvertMode)System.Enum.ToObject(typeof(EnumConvertMode), item.index);
                }
            }
            return EnumConvertMode.Unknown;
        }

        private bool ParseMode(ref string[] args)
        {
            EnumConvertMode parseMode = EnumConvertMode.Unknown;

            _mode = EnumConvertMode.Unknown;

            for (int i = 1; i < args.Length; i++)
            {
                parseMode = ParseMode(args[i]);

                if (parseMode != EnumConvertMode.Unknown)
                {
                    args[i] = string.Empty;

                    // Same rule as for types: "/X2B /X2B" gives XML2Bin, while "/X2B /B2X" gives
                    // Unknown and stops.
                    if (_mode == EnumConvertMode.Unknown)
                    {
                        _mode = parseMode;
                    }
                    else if (parseMode != _mode)
                    {
                        _mode = EnumConvertMode.Unknown;
                        return false;
                    }
                }
            }

            return _mode != EnumConvertMode.Unknown;
        }

        private bool ParseOverwrite(ref string[] args)
        {
            string overwrite = "/O";

            _overwrite = false;

            for (int i = 1; i < args.Length; i++)
            {
                // Matches "/o" and "/O"; repeats are harmless.
                if (args[i].ToUpper() == overwrite)
                {
                    args[i] = string.Empty;
                    _overwrite = true;
                }
            }

            return _overwrite;
        }

        private bool ParsePath(ref string[] args)
        {
            _path = string.Empty;

            char[] invalidPathChars = System.IO.Path.GetInvalidPathChars();
            char[] invalidFileNameChars = System.IO.Path.GetInvalidFileNameChars();
            List<string> paths = new List<string>();

            for (int i = 1; i < args.Length; i++)
            {
                // A candidate must have no invalid path characters and a non-empty file-name part
                // with no invalid file-name characters. Blanked arguments and names ending in a
                // separator give an empty file name, so they are skipped.
                if (args[i].IndexOfAny(invalidPathChars) < 0)
                {
                    string fileName = System.IO.Path.GetFileName(args[i]);
                    if (fileName != string.Empty && fileName.IndexOfAny(invalidFileNameChars) < 0)
                    {
                        paths.Add(args[i]);
                        args[i] = string.Empty;
                    }
                }
            }

            // For "a.xml b.xml" both are collected, the count is 2 and _path stays empty.
            if (paths.Count != 1)
            {
                return false;
            }

            _path = paths[0];

            return true;
        }

        private void RestructArgs(ref string[] args)
        {
            string type = "/T";
            // The bound stops one short of the end so args[i + 1] exists. A "/T" given last is
            // left unjoined.
            for (int i = 1; i < args.Length - 1; i++)
            {
                if (args[i].ToUpper() == type)
                {
                    args[i] += ":" + args[i + 1];
                    args[i + 1] = string.Empty;
                }
            }
        }
    }
}
