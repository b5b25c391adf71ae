/*
 * Builds lists of display strings by looking up resource keys from two fixed tables through
 * Manager.App.GetBaseString. The ten-row table pairs versions 1 to 10 with keys, and the one-row
 * MLV5 table pairs version 30 with a key. The methods choose rows either by version number or by
 * row index, and they return null instead of an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.App
{
    public class FileVersionList
    {
        //ファイルバージョン
        public static class Const
        {
            /// <summary>
            /// Column 0 holds the version number as text, which GetFunctions parses, and column 1
            /// holds the resource key passed to GetBaseString. Row order matters to
            /// GetNotAvailableFunctions, which skips rows by index.
            /// </summary>
            public static readonly string[,] arrayVersion = new string[10,2]
            {{ "1",   "LstMLV6_Ver1_1.Text" }, { "2",  "LstMLV6_Ver2_1.Text" },{ "3",  "LstMLV6_Ver3_1.Text" },  { "4",  "LstMLV6_Ver4_1.Text" },  { "5",  "LstMLV6_Ver5_1.Text" },
             { "6",   "LstMLV6_Ver6_1.Text" }, { "7",  "LstMLV6_Ver7_1.Text" },{ "8",  "LstMLV6_Ver8_1.Text" },  { "9",  "LstMLV6_Ver9_1.Text" },  { "10", "LstMLV6_Ver10_1.Text" },};
            
            
            public static readonly string[,] MLV5ArrayVersion = new string[1,2]
            {{ "30", "LstMLV5_Ver30_1.Text" }};
        }

        public static List<string> GetFunctions()
        {
            List<string> sFunctionList = new List<string>();

            // Looks up every row of the ten-row table, in order, with no version filter.
            for (int i = 0; i < Const.arrayVersion.GetLength(0); i++)
            {
                sFunctionList.Add(Manager.App.GetBaseString(Const.arrayVersion[i, 1]));
            }
            
            if (sFunctionList.Count <= 0)
            {
                return null;
            }

            return sFunctionList;
        }

        public static List<string> GetFunctions(EnumMLFileFormat eMLFileFormat, EnumMLFileVersion eVersion, bool bSupport)
        {
            List<string> sFunctions = new List<string>();
            // The enum's numeric value is compared with the parsed numbers in column 0, so enum
            // values must use the same numbering as the table.
            int versionMax = (int)eVersion;
            // ML5X以前の機能表示
            var arrayVersion = Const.arrayVersion;
            if (eMLFileFormat == EnumMLFileFormat.MLV5)
            {
                // Files in MLV5 format use only the version-30 row. With support, that row is
                // listed when the version value is at least 30; without support, it is listed when
                // the value is below 30.
                arrayVersion = Const.MLV5ArrayVersion;
            }
            try
            {
                for (int i = 0; i < arrayVersion.GetLength(0); i++)
                {
                    int iVersion = int.Parse(arrayVersion[i, 0]);

                    // With support, the versions up to and including the file's are listed.
                    // Without it, the versions above the file's are listed. For example, with
                    // version 3 and the ten-row table, support lists 1–3 and non-support lists 4–10.
                    if (bSupport)
                    {
                        if (versionMax >= iVersion)
                        {
                            sFunctions.Add(Manager.App.GetBaseString(arrayVersion[i, 1]));
                        }
                    }
                    else
                    {
                        if (versionMax < iVersion)
                        {
                            sFunctions.Add(Manager.App.GetBaseString(arrayVersion[i, 1]));
                        }
                    }
                }

                // When no rows match, the result is null rather than an empty list, so callers
                // must check for null.
                if (sFunctions.Count <= 0)
                {
                    return null;
                }

                return sFunctions;
            }
            catch (Exception)
            {
                // A parse or lookup failure also returns null, the same result as no matches.
                return null;
            }
        }

        public static List<string> GetNotAvailableFunctions(EnumMLFileFormat eFileFormat ,EnumMLFileVersion eFileVersion)
        {
            List<string> notList = new List<string>();
            var Version = Const.arrayVersion;
            // The version value is used as a start index, not compared with column 0. For example,
            // value 3 skips indexes 0 to 2 and lists the rows for versions 4 to 10.
            int nVersion = (int)eFileVersion;
            int versionMax = Version.GetLength(0);

            // ML5X以前の機能非対応
            if (eFileFormat == EnumMLFileFormat.MLV5)
            {
                // Files in MLV5 format start at index 0, so all ten rows are listed.
                nVersion = 0;
            }

            try
            {
                // A start index of 10 or more lists nothing and returns null. A negative index
                // throws inside the try, so it also returns null.
                for (int i = nVersion; i < versionMax; i++)
                {
                    string sVersion = Version[i, 1];

                    notList.Add(Manager.App.GetBaseString(sVersion));
                }

                return notList.Count <= 0 ? null : notList;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
