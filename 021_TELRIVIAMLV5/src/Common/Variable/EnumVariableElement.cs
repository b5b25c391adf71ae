using TELRIVIA.MLV5.Common.Utility;
using System;
using System.Text;

namespace TELRIVIA.MLV5.Common.Variable
{
    /// <summary>AI項目種別</summary>
    public enum EnumAIValueType
    {
        /// <summary>固定</summary>
        [DisplayString(ResourceKey = "EnumAIValueType.Fixed")]
        Fixed = 0,
        /// <summary>可変</summary>
        [DisplayString(ResourceKey = "EnumAIValueType.Variable")]
        Variable = 1
    }

    /// <summary>付加文字の付与場所</summary>
    public enum EnumAddCharPosition
    {
        /// <summary>頭</summary>
        [DisplayString(ResourceKey = "EnumAddCharPosition.Prefix")]
        Prefix = 0,
        /// <summary>尻</summary>
        [DisplayString(ResourceKey = "EnumAddCharPosition.Suffix")]
        Suffix = 1
    }

    /// <summary>付加位置</summary>
    public enum EnumAddPosition
    {
        /// <summary>年</summary>
        [DisplayString(ResourceKey = "EnumAddPosition.Year")]
        Year = 0,
        /// <summary>月</summary>
        [DisplayString(ResourceKey = "EnumAddPosition.Month")]
        Month = 1,
        /// <summary>日</summary>
        [DisplayString(ResourceKey = "EnumAddPosition.Day")]
        Day = 2,
        /// <summary>時</summary>
        [DisplayString(ResourceKey = "EnumAddPosition.Hour")]
        Hour = 3,
        /// <summary>分</summary>
        [DisplayString(ResourceKey = "EnumAddPosition.Minute")]
        Minute = 4
    }

    /// <summary>編集方向</summary>
    public enum EnumAlignmentEdit
    {
        /// <summary>なし</summary>
        [DisplayString(ResourceKey = "EnumAlignmentEdit.None")]
        None = 0,
        /// <summary>右詰</summary>
        [DisplayString(ResourceKey = "EnumAlignmentEdit.Right")]
        Right = 1,
        /// <summary>左詰</summary>
        [DisplayString(ResourceKey = "EnumAlignmentEdit.Left")]
        Left = 2,
        /// <summary>中央寄せ</summary>
        [DisplayString(ResourceKey = "EnumAlignmentEdit.Center")]
        Center = 3
    }

    /// <summary>演算方法</summary>
    public enum EnumCalculateType
    {
        /// <summary>値が数式</summary>
        [DisplayString(ResourceKey = "EnumCalculateType.Expression")]
        Expression = 0,
        /// <summary>値がチェックデジット</summary>
        [DisplayString(ResourceKey = "EnumCalculateType.CheckDigit")]
        CheckDigit = 1,
        /// <summary>値が価格チェックコード</summary>
        [DisplayString(ResourceKey = "EnumCalculateType.PriceCheckCode")]
        PriceCheckCode = 2,
        /// <summary>値が価格の丸め</summary>
        [DisplayString(ResourceKey = "EnumCalculateType.PriceRound")]
        PriceRound = 3
    }

    /// <summary>追加文字の文字種類</summary>
    public enum EnumCharType
    {
        /// <summary>半角英数記号</summary>
        [DisplayString(ResourceKey = "EnumCharType.SingleByte")]
        SingleByte = 0,
        /// <summary>全角</summary>
        [DisplayString(ResourceKey = "EnumCharType.MultiByte")]
        MultiByte = 1
    }

    /// <summary>キャラクタ種類</summary>
    public enum EnumCharacterType
    {
        /// <summary>ASCII</summary>
        [DisplayString(ResourceKey = "EnumCharacterType.Ascii")]
        Ascii = 0,
        /// <summary>Code128</summary>
        [DisplayString(ResourceKey = "EnumCharacterType.Code128")]
        Code128 = 1,
        /// <summary>SYMBOL</summary>
        [DisplayString(ResourceKey = "EnumCharacterType.Symbol")]
        Symbol = 2
    }

    /// <summary>カンマ編集</summary>
    public enum EnumCommaEdit
    {
        /// <summary>なし</summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.None")]
        None = 0,
        /// <summary>半角</summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.Half")]
        Half = 1,
        /// <summary>全角</summary>
        [DisplayString(ResourceKey = "EnumCommaEdit.Full")]
        Full = 2
    }

    /// <summary>条件値種別</summary>
    public enum EnumConditionValueType
    {
        /// <summary>固定値条件</summary>
        [DisplayString(ResourceKey = "EnumConditionValueType.Fixed")]
        Fixed = 0,
        /// <summary>可変値条件</summary>
        [DisplayString(ResourceKey = "EnumConditionValueType.Variable")]
        Variable = 1
    }

    /// <summary>複製のタイミング</summary>
    public enum EnumCopyTiming
    {
        /// <summary>前</summary>
        [DisplayString(ResourceKey = "EnumCopyTiming.Before")]
        Before = 0,
        /// <summary>後</summary>
        [DisplayString(ResourceKey = "EnumCopyTiming.After")]
        After = 1
    }

    /// <summary>文字列を指定する種類</summary>
    public enum EnumDataValueType
    {
        /// <summary>固定値指定</summary>
        [DisplayString(ResourceKey = "EnumDataValueType.Fixed")]
        Fixed = 0,
        /// <summary>他の可変値を参照</summary>
        [DisplayString(ResourceKey = "EnumDataValueType.Variable")]
        Variable = 1
    }

    /// <summary>日時種別</summary>
    public enum EnumDateTimeType
    {
        /// <summary>日時指定に従って基準日時から演算します</summary>
        [DisplayString(ResourceKey = "EnumDateTimeType.Base")]
        Base = 0,
        /// <summary>印字日時であることを示します</summary>
        [DisplayString(ResourceKey = "EnumDateTimeType.System")]
        System = 1,
        /// <summary>可変情報の基準日時を示します</summary>
        [DisplayString(ResourceKey = "EnumDateTimeType.Variable")]
        Variable = 2
    }

    /// <summary>変数挿入文字の位置指定</summary>
    public enum EnumExCharType
    {
        /// <summary>固定</summary>
        [DisplayString(ResourceKey = "EnumExCharType.Fixed")]
        Fixed = 0,
        /// <summary>可変</summary>
        [DisplayString(ResourceKey = "EnumExCharType.Variable")]
        Variable = 1
    }

    /// <summary>指数の位置</summary>
    public enum EnumExponentPos
    {
        /// <summary>上</summary>
        [DisplayString(ResourceKey = "EnumExponentPos.Top")]
        Top = 0,
        /// <summary>後</summary>
        [DisplayString(ResourceKey = "EnumExponentPos.End")]
        End = 1
    }

    /// <summary>データのコード種別</summary>
    public enum EnumFixedDataType
    {
        /// <summary>文字</summary>
        [DisplayString(ResourceKey = "EnumFixedDataType.Char")]
        Char = 0,
        /// <summary>16進</summary>
        [DisplayString(ResourceKey = "EnumFixedDataType.Hex")]
        Hex = 1
    }

    /// <summary>画像指定種別</summary>
    public enum EnumGraphicType
    {
        /// <summary>画像バンク(レイアウトファイル参照)</summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Local")]
        Local = 0,
        /// <summary>画像バンク(mlグローバル設定参照)</summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Global")]
        Global = 1,
        /// <summary>参照先指定(ファイルパス)</summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Path")]
        Path = 2,
        /// <summary>参照先指定(取得コマンド)</summary>
        [DisplayString(ResourceKey = "EnumGraphicType.Graphic")]
        Graphic = 3
    }

    /// <summary>QRの識別子</summary>
    public enum EnumIdentifierType
    {
        /// <summary>書式</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.Format")]
        Format = 0,
        /// <summary>A1</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A1")]
        A1 = 1,
        /// <summary>A2</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A2")]
        A2 = 2,
        /// <summary>A3</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A3")]
        A3 = 3,
        /// <summary>A4</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A4")]
        A4 = 4,
        /// <summary>A5</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A5")]
        A5 = 5,
        /// <summary>A6</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A6")]
        A6 = 6,
        /// <summary>A7</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A7")]
        A7 = 7,
        /// <summary>A8</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A8")]
        A8 = 8,
        /// <summary>A9</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.A9")]
        A9 = 9,
        /// <summary>AI</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.AI")]
        AI = 10,
        /// <summary>データ</summary>
        [DisplayString(ResourceKey = "EnumIdentifierType.Data")]
        Data = 11
    }

    /// <summary>加算文字列の条件</summary>
    public enum EnumIncrementsCondition
    {
        /// <summary>累積印字枚数</summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.PrintNumber")]
        PrintNumber = 0,
        /// <summary>演算結果</summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Operation")]
        Operation = 1,
        /// <summary>演算アイテム</summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Item")]
        Item = 2,
        /// <summary>伝票番号</summary>
        [DisplayString(ResourceKey = "EnumIncrementsCondition.Link")]
        Link = 3
    }

    /// <summary>結合後の文字列の寄せ位置</summary>
    public enum EnumJoinAlignment
    {
        /// <summary>左</summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Left")]
        Left = 0,
        /// <summary>中央</summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Center")]
        Center = 1,
        /// <summary>右</summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Right")]
        Right = 2,
        /// <summary>切り捨て</summary>
        [DisplayString(ResourceKey = "EnumJoinAlignment.Cut")]
        Cut = 3
    }

    /// <summary>文字列を指定する種類</summary>
    public enum EnumJoinValueType
    {
        /// <summary>固定値指定</summary>
        [DisplayString(ResourceKey = "EnumJoinValueType.Fixed")]
        Fixed = 0,
        /// <summary>変数内容参照</summary>
        [DisplayString(ResourceKey = "EnumJoinValueType.Variable")]
        Variable = 1,
        /// <summary>空白文字指定</summary>
        [DisplayString(ResourceKey = "EnumJoinValueType.Character")]
        Character = 2
    }

    /// <summary>条件分岐種別</summary>
    public enum EnumJudgeCondition
    {
        /// <summary>数値</summary>
        [DisplayString(ResourceKey = "EnumJudgeCondition.Numeric")]
        Numeric = 0,
        /// <summary>文字</summary>
        [DisplayString(ResourceKey = "EnumJudgeCondition.Char")]
        Char = 1
    }

    /// <summary>経過時間先指定</summary>
    public enum EnumPassTimeType
    {
        /// <summary>固定値条件</summary>
        [DisplayString(ResourceKey = "EnumPassTimeType.Fixed")]
        Fixed = 0,
        /// <summary>可変値条件</summary>
        [DisplayString(ResourceKey = "EnumPassTimeType.Variable")]
        Variable = 1
    }

    /// <summary>基準日時の種別</summary>
    public enum EnumPastOrFuture
    {
        /// <summary>過去</summary>
        [DisplayString(ResourceKey = "EnumPastOrFuture.Past")]
        Past = 0,
        /// <summary>将来</summary>
        [DisplayString(ResourceKey = "EnumPastOrFuture.Future")]
        Future = 1
    }

    /// <summary>RFIDコンフィグレーション</summary>
    public enum EnumRFIDConfiguration
    {
        /// <summary>SGTIN</summary>
        [DisplayString(ResourceKey = "EnumRFIDConfiguration.SGTIN")]
        SGTIN = 0,
        /// <summary>SSCC</summary>
        [DisplayString(ResourceKey = "EnumRFIDConfiguration.SSCC")]
        SSCC = 1,
        /// <summary>GRAI</summary>
        [DisplayString(ResourceKey = "EnumRFIDConfiguration.GRAI")]
        GRAI = 2,
        /// <summary>GIAI</summary>
        [DisplayString(ResourceKey = "EnumRFIDConfiguration.GIAI")]
        GIAI = 3
    }

    /// <summary>RFIDフィルタ値</summary>
    public enum EnumRFIDFilterValue
    {
        /// <summary>All Others</summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.AllOthers")]
        AllOthers = 0,
        /// <summary>POS Item</summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.POSItem")]
        POSItem = 1,
        /// <summary>Rail Vehicle</summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.RailVehicle")]
        RailVehicle = 2,
        /// <summary>Case</summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.Case")]
        Case = 3,
        /// <summary>Inner Pack</summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.InnerPack")]
        InnerPack = 4,
        /// <summary>Unit Load</summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.UnitLoad")]
        UnitLoad = 5,
        /// <summary>Component</summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.Component")]
        Component = 6,
        /// <summary>Variable</summary>
        [DisplayString(ResourceKey = "EnumRFIDFilterValue.Variable")]
        Variable = 7
    }

    /// <summary>端データのコピー種別</summary>
    public enum EnumReplaceDirection
    {
        /// <summary>左方向</summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.Left")]
        Left = 0,
        /// <summary>右方向</summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.Right")]
        Right = 1,
        /// <summary>全て</summary>
        [DisplayString(ResourceKey = "EnumReplaceDirection.All")]
        All = 2
    }

    /// <summary>RFID(TAG CLASS3)データ可変種別</summary>
    public enum EnumRfidVariableType
    {
        /// <summary>固定長</summary>
        Fixed = 0,
        /// <summary>可変長</summary>
        Variable = 1
    }

    /// <summary>丸めの種類</summary>
    public enum EnumRoundType
    {
        /// <summary>指数</summary>
        [DisplayString(ResourceKey = "EnumRoundType.Exponent")]
        Exponent = 0,
        /// <summary>指定桁</summary>
        [DisplayString(ResourceKey = "EnumRoundType.Digit")]
        Digit = 1
    }

    /// <summary>シーケンスベース種別</summary>
    public enum EnumSequenceBaseType
    {
        /// <summary>10進数(0～9)</summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base10")]
        Base10 = 0,
        /// <summary>16進数(0～F) </summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base16")]
        Base16 = 1,
        /// <summary>36進数(0～9とA～Z)</summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Base36")]
        Base36 = 2,
        /// <summary>ベース記号指定方式</summary>
        [DisplayString(ResourceKey = "EnumSequenceBaseType.Other")]
        Other = 3
    }

    /// <summary>初期化タイミング</summary>
    public enum EnumSequenceInitialValueTiming
    {
        /// <summary>なし</summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.None")]
        None = 0,
        /// <summary>年単位でリセットする場合、次の年に印字が変わると初期値に戻る</summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Year")]
        Year = 1,
        /// <summary>月単位でリセットする場合、次の月に印字が変わると初期値に戻る</summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Month")]
        Month = 2,
        /// <summary>日単位でリセットする場合、次の日に印字が変わると初期値に戻る</summary>
        [DisplayString(ResourceKey = "EnumSequenceInitialValueTiming.Day")]
        Day = 3
    }

    /// <summary>シーケンスの保存方法</summary>
    public enum EnumSequenceSaveMethod
    {
        /// <summary>なし</summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.None")]
        None = 0, 
        /// <summary>単体</summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.SingleItem")]
        SingleItem = 1,
        /// <summary>条件</summary>
        [DisplayString(ResourceKey = "EnumSequenceSaveMethod.CondtionItem")]
        CondtionItem = 2
    }

    /// <summary>シーケンスの種類</summary>
    public enum EnumSequenceType
    {
        /// <summary>レイアウト</summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Layout")]
        Layout = 0,
        /// <summary>プリンタ</summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Printer")]
        Printer = 1,
        /// <summary>キャラクタ</summary>
        [DisplayString(ResourceKey = "EnumSequenceType.Char")]
        Char = 2
    }

    /// <summary>SETVAR(変数代入)の代入方法</summary>
    public enum EnumSetVariableType
    {
        /// <summary>加算</summary>
        Add = 0,
        /// <summary>代入</summary>
        Edit = 1,
        /// <summary>追加</summary>
        Insert = 2
    }

    /// <summary>シンボルの参照先種別</summary>
    public enum EnumSymbolType
    {
        /// <summary>AI</summary>
        [DisplayString(ResourceKey = "EnumSymbolType.AI")]
        AI = 0,
        /// <summary>大容量ADCメディア</summary>
        [DisplayString(ResourceKey = "EnumSymbolType.HighCapacityADCMedia")]
        HighCapacityADCMedia = 1
    }

    /// <summary>システム種別</summary>
    public enum EnumSystemType
    {
        /// <summary>レイアウト印字枚数</summary>
        [DisplayString(ResourceKey = "EnumSystemType.PrintNumber")]
        PrintNumber = 0,
        /// <summary>レイアウト累積印字枚数</summary>
        [DisplayString(ResourceKey = "EnumSystemType.TotalPrintNumber")]
        TotalPrintNumber = 1,
        /// <summary>レイアウト名称</summary>
        [DisplayString(ResourceKey = "EnumSystemType.LayoutName")]
        LayoutName = 2
    }

    /// <summary>月末起算日区別</summary>
    public enum EnumTargetEndOfMonth
    {
        /// <summary>前月末</summary>
        [DisplayString(ResourceKey = "EnumEndOfMonth.PreviousMonth")]
        PreviousMonth = 0, 
        /// <summary>当月末</summary>
        [DisplayString(ResourceKey = "EnumEndOfMonth.CurrentMonth")]
        CurrentMonth = 1
    }

    /// <summary>入力種別</summary>
    public enum EnumVariableInputType
    {
        /// <summary>文字</summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Char")]
        Char = 0,
        /// <summary>16進</summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Hex")]
        Hex = 1,
        /// <summary>画像</summary>
        [DisplayString(ResourceKey = "EnumVariableInputType.Graphic")]
        Graphic = 2
    }

    /// <summary>所有者参照</summary>
    public enum EnumVariableReference
    {
        /// <summary>ファイル</summary>
        [DisplayString(ResourceKey = "EnumVariableReference.Local")]
        Local = 0,
        /// <summary>ML Configure</summary>
        [DisplayString(ResourceKey = "EnumVariableReference.Global")]
        Global = 1
    }

    /// <summary>変数の種類</summary>
    public enum EnumVariableType
    {
        /// <summary>入力変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Input")]
        Input = 0, 
        /// <summary>固定変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Fix")]
        Fix = 1, 
        /// <summary>複製変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Copy")]
        Copy = 2, 
        /// <summary>結合変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Join")]
        Join = 3, 
        /// <summary>シーケンス変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Sequence")]
        Sequence = 4, 
        /// <summary>日付変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.DateTime")]
        DateTime = 5, 
        /// <summary>数値演算</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Calculate")]
        Calculate = 6,
        /// <summary>条件分岐</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Condition")]
        Condition = 7, 
        /// <summary>シンボル変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Symbol")]
        Symbol = 8, 
        /// <summary>システム変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.System")]
        System = 9, 
        /// <summary>文字変換</summary>
        [DisplayString(ResourceKey = "EnumVariableType.Character")]
        Character = 10,
        /// <summary>AI変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.AI")]
        AI = 11,
        /// <summary>RFID変数</summary>
        [DisplayString(ResourceKey = "EnumVariableType.RFID")]
        RFID = 12
    }
}
