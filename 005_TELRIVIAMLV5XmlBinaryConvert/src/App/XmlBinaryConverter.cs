/*
 * Converts one data file between XML and binary form. Load reads the source in the format implied
 * by the mode and returns the object for the file type. Save writes that object in the opposite
 * format to a destination made from the full source path with its extension replaced by "xml" or
 * "bin". ExistSource, Overwritable and SameDestination let the caller reject a run before loading,
 * and each returns false if path handling throws. The caller is expected to call Load, then
 * ChangeExtension, then Save on the same instance.
 */
using System.IO;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.XmlBinaryConvert.App
{
    class XmlBinaryConverter
    {
        #region [Properties]

        private string ExtXML
        {
            get
            {
                return "xml";
            }
        }

        private string ExtBin
        {
            get
            {
                return "bin";
            }
        }

        private string Source
        {
            get
            {
                // Relative paths resolve against the current directory. GetFullPath throws on
                // malformed input, which the check properties catch.
                return Path.GetFullPath(this._source);
            }
        }

        private string Destination
        {
            get
            {
                // Bin2XML on "C:\d\list.bin" gives "C:\d\list.xml". XML2Bin on "list.bin" gives
                // "list.bin" itself, which SameDestination reports.
                string ext = (this._mode == EnumConvertMode.Bin2XML) ? this.ExtXML : this.ExtBin;
                return Path.ChangeExtension(this.Source, ext);
            }
        }

        public bool ExistSource
        {
            get
            {
                try
                {
                    return File.Exists(this.Source);
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool Overwritable
        {
            get
            {
                try
                {
                    // True when nothing is in the way or "/O" was given.
                    return !File.Exists(this.Destination) || this._overwrite;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool SameDestination
        {
            get
            {
                try
                {
                    // Compares case-insensitively through ToUpper, so "LIST.BIN" and "list.bin"
                    // count as the same file.
                    return this.Source.ToUpper() == this.Destination.ToUpper();
                }
                catch
                {
                    return false;
                }
            }
        }
        #endregion

        #region [fields]
        private EnumConvertFileType _fileType;
        private string _source;
        private EnumConvertMode _mode;
        private bool _overwrite;
        #endregion

        public XmlBinaryConverter(EnumConvertFileType type, string path, EnumConvertMode mode, bool overwrite)
        {
            this._fileType = type;
            this._source = path;
            this._mode = mode;
            this._overwrite = overwrite;
        }

        public object Load()
        {
            // Bin2XML reads binary; any other mode reads XML.
            FileFormat format = (this._mode == EnumConvertMode.Bin2XML)
                        ? FileFormat.Binary : FileFormat.XML;

            if (this._fileType == EnumConvertFileType.PrinterList)
            {
                return Printers.Load(this.Source, format);
            }

            if (this._fileType == EnumConvertFileType.FontList)
            {
                return Fonts.Load(this.Source, format);
            }

            if (this._fileType == EnumConvertFileType.SymbolList)
            {
                return Symbols.Load(this.Source, format);
            }

            if (this._fileType == EnumConvertFileType.PrinterInfo)
            {
                return PrinterInfo.Load(this.Source, format);
            }

            if (this._fileType == EnumConvertFileType.CommonSettings)
            {
                return CommonSettings.Load(this.Source, format);
            }

            // Reached for Unknown or Other. Program calls Load only when Convertible is true,
            // which excludes both.
            throw new System.InvalidOperationException();
        }

        public void Save(object obj)
        {
            // Always the opposite of the format Load used for the same mode.
            FileFormat format = (this._mode == EnumConvertMode.Bin2XML)
                        ? FileFormat.XML : FileFormat.Binary;
            SaveObject(obj, format);
        }

        /// <summary>
        /// 機能：ファイルをXMLでのみ保存する。
        /// </summary>
        /// <param name="obj">オブジェクト</param>
        public void SaveXML(object obj)
        {
            SaveObject(obj, FileFormat.XML);
        }

        private void SaveObject(object obj, FileFormat format)
        {
            // obj must be of the class Load returns for _fileType. The overwrite flag is passed on
            // to each Save.
            if (this._fileType == EnumConvertFileType.PrinterList)
            {
                (obj as Printers).Save(this.Destination, format, this._overwrite);
                return;
            }

            if (this._fileType == EnumConvertFileType.FontList)
            {
                (obj as Fonts).Save(this.Destination, format, this._overwrite);
                return;
            }

            if (this._fileType == EnumConvertFileType.SymbolList)
            {
                (obj as Symbols).Save(this.Destination, format, this._overwrite);
                return;
            }

            if (this._fileType == EnumConvertFileType.PrinterInfo)
            {
                (obj as PrinterInfo).Save(this.Destination, format, this._overwrite);
                return;
            }

            if (this._fileType == EnumConvertFileType.CommonSettings)
            {
                (obj as CommonSettings).Save(this.Destination, format, this._overwrite);
                return;
            }

            throw new System.InvalidOperationException();
        }

        public void ChangeExtension(object obj)
        {
            // Only printer lists are changed here; objects of every other type are left as they
            // are.
            if (this._fileType == EnumConvertFileType.PrinterList)
            {
                string ext = (this._mode == EnumConvertMode.Bin2XML) ? this.ExtXML : this.ExtBin;
                (obj as Printers).ChangeExtension(ext);
                return;
            }
        }
    }
}
