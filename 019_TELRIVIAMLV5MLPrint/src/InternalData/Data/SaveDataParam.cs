/*
 * Holds the editable name, comment and save-print flag for one save request, along with the items
 * to save and a read-only default name. Create starts an instance with empty name and comment, a
 * false flag and its own Clone of the given item list. Clone copies the same way, so the copy does
 * not share the caller's list reference. Each setter raises a change notification only when the
 * value differs.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.InternalData.Data;

namespace TELRIVIA.MLV5.MLPrint.InternalData.Data
{
  /// <summary>
  ///   <see cref="SaveDataParam" />
  /// </summary>
  public class SaveDataParam : MLDataBase
  {
    private string m_sDataName;
    private string m_sComment;
    private bool m_bIsSavePrintFlag;
    private ArrayOfInternalDataItem m_oInternalDataItems;
    private string m_sDefaultDataName;

    public string DataName
    {
        get { return m_sDataName; }
        set
        {
        if (value != m_sDataName)
        {
            m_sDataName = value;
                NotifyPropertyChanged("DataName");
            }
        }
    }

    public string Comment
    {
        get { return m_sComment; }
        set
        {
        if (value != m_sComment)
        {
            m_sComment = value;
            NotifyPropertyChanged("Comment");
            }
        }
    }

    public bool IsSavePrintFlag
    {
        get { return m_bIsSavePrintFlag; }
        set
        {
        if (value != m_bIsSavePrintFlag)
        {
            m_bIsSavePrintFlag = value;
            NotifyPropertyChanged("IsSavePrintFlag");
            }
        }
    }

    public ArrayOfInternalDataItem InternalDataItems { get { return m_oInternalDataItems; } }

    public string DefaultDataName { get { return m_sDefaultDataName; } }

    public override object Clone()
    {
      // Fields are set directly in the initializer, so building the copy raises no property-change
      // notifications.
      var oClone = new SaveDataParam
      {
          m_sDataName = DataName,
          m_sComment = Comment,
          m_bIsSavePrintFlag = IsSavePrintFlag,
          m_oInternalDataItems = InternalDataItems.Clone() as ArrayOfInternalDataItem,
          m_sDefaultDataName = DefaultDataName
        };

      return oClone;
    }

    /// <summary>
    /// A null item list throws here, and the cast yields a null list if Clone returns another type.
    /// </summary>
    public static SaveDataParam Create(ArrayOfInternalDataItem oInternalDataItems, string sDefaultDataName)
    {
      var oSaveDataParam = new SaveDataParam
      {
          m_sDataName = string.Empty,
          m_sComment = string.Empty,
          m_bIsSavePrintFlag = false,
          m_oInternalDataItems = oInternalDataItems.Clone() as ArrayOfInternalDataItem,
          m_sDefaultDataName = sDefaultDataName
        };

            return oSaveDataParam;
        }
    }
}
