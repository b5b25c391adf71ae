// Stand-in for the native half of Telrivia.MultiLabelist (the MLV4 file reader compiled from C++ with MFC and ATL
// into the same mixed-mode assembly; not in the repository): the native objects of an MLV4 sort (furiwake) file,
// with the fields the wrappers read. No loader here fills them in (see Loaders.cs).
using Telrivia.MultiLabelist.LayoutFile;

/// <summary>The sort file as a whole.</summary>
public unsafe struct CFuriwakeMainData
{
    public CObject Base;
    public CString m_Creator;
    public long m_CreateDate, m_UpdateDate;
    public CString m_ExeVersion;
    public int m_bAutoSave, m_bFullPath, m_AutoSavecycle, m_FieldSeparate;
    public CString m_DataSourceName, m_DataBaseComparisonOperator, m_DataBaseLogicalOperator, m_DataSourceTable, m_OdbcSql;
    public CObList m_InputData, m_FuriwakeLayoutMainPtrList;
    public CJudgeData m_JudgeMain_Data;
    public CLayoutPrnProp m_FuriwakePrintMain_Data;

    public static sbyte* getCreatorName(CString* s) => s->m_pszData;
    public static sbyte* getExeVersion(CString* s) => s->m_pszData;
    public static sbyte* getDataBaseTable(TCHAR* s) => (sbyte*)s;
    public static sbyte* getDataBaseComparisonOperator(TCHAR* s) => (sbyte*)s;
    public static sbyte* getDataBaseLogicalOperator(TCHAR* s) => (sbyte*)s;
    public static sbyte* getOdbcTable(TCHAR* s) => (sbyte*)s;
    public static sbyte* getODBCSql(TCHAR* s) => (sbyte*)s;
}

/// <summary>One layout that the sort file hands records to, with its items.</summary>
public unsafe struct CFuriwakeLayoutData
{
    public CObject Base;
    public CString csLayoutPath;
    public CObList csFuriwakeLayoutItems;
}

public unsafe struct CFuriwakeLayoutItem
{
    public CObject Base;
    public int csVariableType;
    public CString csVariableNo, csVariableName;
    public uint csVariableLength;
    public CString csFuriwakeNo;
    public uint csFuriwakeStart, csFuriwakeEnd;
}

/// <summary>The judge settings: five ranges, five item slots and the list of judge objects.</summary>
public unsafe struct CJudgeData
{
    public struct JudgeItemSlots { public CFuriwakeJudgeItem* p0, p1, p2, p3, p4; }

    public CObject Base;
    public int judgeRange1, judgeRange2, judgeRange3, judgeRange4, judgeRange5;
    public JudgeItemSlots judgeItems;
    public CObList.CNode* judgeObjects;
}

public unsafe struct CFuriwakeJudgeItem
{
    public CObject Base;
    public CString csFuriwakeNo;
    public uint csJudgeStart, csJudgeEnd;
    public int csJudgeType;
}

public unsafe struct CFuriwakeJudgeObject
{
    public CObject Base;
    public CString layoutPath;
    public CString judgeValueA, judgeRangeA;
    public JudgeTypes judgeTypeA;
    public CString judgeValueB, judgeRangeB;
    public JudgeTypes judgeTypeB;
    public CString judgeValueC, judgeRangeC;
    public JudgeTypes judgeTypeC;
    public CString judgeValueD, judgeRangeD;
    public JudgeTypes judgeTypeD;
    public CString judgeValueE, judgeRangeE;
    public JudgeTypes judgeTypeE;
}
