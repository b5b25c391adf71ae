/*
 * Bundles a list of page information and a list of input-data error items into one object, so both
 * travel together as a single argument.
 */
using System.Collections.Generic;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;

namespace TELRIVIA.MLV5.MLPrint.Input
{
  internal class CheckAndShowDataImportErrorMessageArgs
  {
    public List<InputData.PageInfo> PageInfos { get; set; }
    public List<CheckInputDataErrorItem> CheckInputDataErrorItems { get; set; }

    /// <summary>
    /// Keeps both list references as given, with no copying or null checks.
    /// </summary>
    public CheckAndShowDataImportErrorMessageArgs(List<InputData.PageInfo> oPageInfos, List<CheckInputDataErrorItem> oErrorItems)
    {
      PageInfos = oPageInfos;
      CheckInputDataErrorItems = oErrorItems;
    }
  }
}
