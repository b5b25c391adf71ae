/*
 * Holds the printer base commands read from printer info data and picks out the ones needed for
 * one print job. GetCommand filters m_arrayCommand in two stages. First, the requested command
 * type must match the item's own flag for that type. Then IsNeedCaseCommands uses the item's Case
 * value and the caller's option flags to decide whether the command is wanted. The chosen commands
 * and the sum of their Block values go back through out parameters, while TitleText and
 * ParameterText render the list as quoted, pipe-separated text for the parser file output.
 */
using System.Linq;
using System.Xml.Serialization;

using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Print;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// 印刷ベースコマンドリスト
    /// </summary>
    [System.Serializable]
    [XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public class BaseCommands
    {
        /// <summary>
        /// 印刷ベースコマンド配列
        /// </summary>
        private BaseCommand[] m_arrayCommand;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseCommands()
        {
            // Construction and binary deserialization both go through Initialize, so the array
            // starts out null and XmlSerializer fills it afterwards through the Command setter.
            this.Initialize();
        }

        /// <summary>
        /// 逆シリアル化された際に呼び出されるメソッド
        /// </summary>
        /// <param name="context"></param>
        [System.Runtime.Serialization.OnDeserializing]
        protected void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            // The binary formatter calls this before any field is restored, so a field the stream
            // does not carry stays at the value Initialize gave it.
            this.Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected void Initialize()
        {
            this.m_arrayCommand = null;
        }

        /// <summary>
        /// 印刷ベースコマンド配列
        /// </summary>
        [XmlElement("Command")]
        public BaseCommand[] Command
        {
            get
            {
                // Returns the stored array itself, so a caller that changes its elements changes
                // this list.
                return m_arrayCommand;
            }

            set
            {
                m_arrayCommand = value;
            }
        }

        /// <summary>
        /// コマンド配列取得
        /// </summary>
        /// <param name="eType">基本コマンドタイプ</param>
        public void GetCommand(MLV5.Common.Print.EnumBaseCommandType eType, bool HasSpeed, bool HasDepth, bool IsSheetCut, bool IsSizeReset, bool IsMillarRotation, bool IsEject, bool HasPreSendCommand, bool HasPostSendCommand, bool JisToSJis, bool SensorType, bool EndPosition, out BaseCommand[] Command, out int BlockCount)
        {
            // Both outputs are assigned first, so every early return leaves Command null and
            // BlockCount 0.
            Command = null;
            BlockCount = 0;

            if (m_arrayCommand == null)
            {
                return;
            }

            // コマンド選択
            var Commands = m_arrayCommand.Where((BaseCommand oItem) =>
                    {
                        // コンプリートコマンドか
                        if ((eType != EnumBaseCommandType.Standard) ||
                            ((eType == EnumBaseCommandType.Standard) && oItem.Standard) )
                        {
                            // フォームオーバレイ読込コマンドか
                            if ((eType != EnumBaseCommandType.FormoverlayLoad) ||
                                ((eType == EnumBaseCommandType.FormoverlayLoad) && oItem.FormoverlayLoad) )
                            {
                                // フォームオーバレイ保存コマンドか
                                if ((eType != EnumBaseCommandType.FormoverlaySave) ||
                                    ((eType == EnumBaseCommandType.FormoverlaySave) && oItem.FormoverlaySave) )
                                {
                                    // 拡張コマンドか
                                    if ((eType != EnumBaseCommandType.Expanded) ||
                                        ((eType == EnumBaseCommandType.Expanded) && oItem.Expanded))
                                    {
                                        // 拡張データ読込コマンドか
                                        if ((eType != EnumBaseCommandType.ExpandedLoad) ||
                                            ((eType == EnumBaseCommandType.ExpandedLoad) && oItem.ExpandedLoad) )
                                        {
                                            // 拡張データ保存コマンドか
                                            if ((eType != EnumBaseCommandType.ExpandedSave) ||
                                                ((eType == EnumBaseCommandType.ExpandedSave) && oItem.ExpandedSave) )
                                            {
                                                // 片面データコマンドか
                                                if ((eType != EnumBaseCommandType.FrontSide) ||
                                                    ((eType == EnumBaseCommandType.FrontSide) && oItem.FrontSide) )
                                                {
                                                    // 裏面データコマンドか
                                                    if ((eType != EnumBaseCommandType.BackSide) ||
                                                        ((eType == EnumBaseCommandType.BackSide) && oItem.BackSide) )
                                                    {
                                                        // Each nested test constrains only when eType equals
                                                        // its own value, so for a given eType exactly one
                                                        // item flag is checked, and an eType outside these
                                                        // eight checks none. Example: for eType FrontSide,
                                                        // an item with FrontSide true and Case Speed is kept
                                                        // only when HasSpeed is true. An item with FrontSide
                                                        // false is dropped whatever its Case.
                                                        return IsNeedCaseCommands(oItem.Case, HasSpeed, HasDepth, IsSheetCut, IsSizeReset, IsMillarRotation, IsEject, HasPreSendCommand, HasPostSendCommand, JisToSJis, SensorType, EndPosition);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Reached only when the item lacks the flag for the requested eType.
                        return false;
                    });

            // Where is never null, so the real test is Count; the query runs again for Count,
            // ToArray and Sum.
            if ((Commands != null) && (Commands.Count() > 0) )
            {
                // An ArgumentException from an unknown Case value surfaces when the lazy query is
                // first enumerated at the Count test, so it propagates before any output is
                // assigned. Example: three kept commands with Block values 1, 2 and 1 give
                // BlockCount 4.
                Command = Commands.ToArray();
                // ブロック数
                BlockCount = Commands.Sum((BaseCommand oItem) => oItem.Block );
            }
        }

        /// <summary>
        /// ケース分のコマンドが必要か判断する
        /// </summary>
        /// <param name="eCommandParam">コマンド種</param>
        /// <param name="HasSpeed">速度指定の有無</param>
        /// <param name="HasDepth">印字濃度指定の有無</param>
        /// <param name="IsSheetCut">印刷後の用紙カット指定の有無</param>
        /// <param name="IsSizeReset">印刷前の用紙サイズ再設定指定の有無</param>
        /// <param name="IsMillarRotation">ミラー印刷指定の有無</param>
        /// <param name="IsEject">印刷後の排出指定の有無</param>
        /// <param name="HasPreSendCommand">プリンタ固有のコマンド送信指定の有無</param>
        /// <param name="HasPostSendCommand">プリンタ固有のコマンド送信指定の有無</param>
        /// <returns></returns>
        private bool IsNeedCaseCommands(EnumCaseCommands eCommandParam, bool HasSpeed, bool HasDepth, bool IsSheetCut, bool IsSizeReset, bool IsMillarRotation, bool IsEject, bool HasPreSendCommand, bool HasPostSendCommand, bool JisTiSJis, bool SensorType, bool EndPosition)
        {
            // Maps each Case value to the caller flag that enables it. Required commands are kept
            // whatever the flags say.
            switch (eCommandParam)
            {
                case EnumCaseCommands.Required: return true;        // SPEED / DARKNESS ON / TONE / Print Data(Thermal Trans. or Direct Thermal / All-Text)
                case EnumCaseCommands.Speed: return HasSpeed;       // SPEED
                case EnumCaseCommands.Darkness: return HasDepth;    // DARKNESS ON
                case EnumCaseCommands.SheetCut: return IsSheetCut;
                case EnumCaseCommands.SizeReset: return IsSizeReset;
                case EnumCaseCommands.Miller: return IsMillarRotation;
                case EnumCaseCommands.Eject: return IsEject;
                case EnumCaseCommands.PreSend: return HasPreSendCommand;
                case EnumCaseCommands.PostSend: return HasPostSendCommand;
                case EnumCaseCommands.JisToSJis: return JisTiSJis;
                case EnumCaseCommands.SensorType: return SensorType;
                case EnumCaseCommands.EndPosition: return EndPosition;
            }
            // A Case value with no branch above throws here, which aborts the whole GetCommand
            // call instead of skipping the item.
            throw new System.ArgumentException();
        }

        #region パーサファイル出力用

        /// <summary>
        /// テキスト出力用（パラメータ ヘッダ情報テキスト）
        /// </summary>
        [XmlIgnore]
        public string TitleText
        {
            get
            {
                // A null list gives an empty string, while an empty array gives two quote
                // characters with nothing between them.
                if (this.Command == null)
                {
                    return string.Empty;
                }

                var sParameter = string.Empty;

                int i = 0;
                foreach (var varItem in this.Command)
                {
                    if (sParameter != string.Empty)
                    {
                        sParameter += "|";
                    }

                    // Labels are numbered from 1 in array order and do not depend on the command
                    // content; three commands yield コマンド1|コマンド2|コマンド3 inside one pair of double
                    // quotes.
                    sParameter += string.Format("コマンド{0}", ++i);
                }
                return "\"" + sParameter + "\"";
            }
        }

        /// <summary>
        /// テキスト出力用（パラメータ情報テキスト）
        /// </summary>
        [XmlIgnore]
        public string ParameterText
        {
            get
            {
                if (this.Command == null)
                {
                    return string.Empty;
                }

                string sParameter = string.Empty;

                foreach (var varItem in this.Command)
                {
                    if (sParameter != string.Empty)
                    {
                        sParameter += "|";
                    }
                    // Each command contributes its own ParameterText in the same order as the
                    // labels of TitleText, so the n-th pipe-separated field lines up with the n-th
                    // label.
                    sParameter += varItem.ParameterText;
                }
                return "\"" + sParameter + "\"";
            }
        }

        #endregion
    }
}
