/*
 * Splits a list of TextFormat runs into lines at a separator, then keeps a cursor of line, format
 * and character over those lines. With the cursor, callers can step one character at a time, jump
 * to a character count, collect the formats drawn so far, or remove everything up to the cursor.
 * Parse and AddLine/AddLines fill _allLineFormat, and the Seek and TrySeek methods move the three
 * cursor indices. GetSeekInlineFormats reads the prefix that ends at the cursor and
 * RemoveSeekInlineFormats consumes it. The cursor is inclusive: it points at the last character
 * counted as drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 文字列分割
    /// </summary>
    public class LineBreakBuilder
    {
        #region 宣言

        /// <summary>
        /// 全行書式情報
        /// </summary>
        private List<List<TextFormat>> _allLineFormat;

        /// <summary>
        /// TryGet検索フラグ
        /// </summary>
        private readonly bool _isAnalyzeInline;

        /// <summary>
        /// 検索済行INDEX
        /// </summary>
        private int _inlineLastLineIndex;

        /// <summary>
        /// 検索済書式INDEX
        /// </summary>
        private int _inLineLastFormatIndex;

        /// <summary>
        /// 検索済印字文字列INDEX
        /// </summary>
        private int _inLineLastTextIndex;

        #endregion

        #region プロパティ

        /// <summary>
        /// 全行書式情報
        /// </summary>
        public List<List<TextFormat>> AllLineFormat
        {
            // Returns the live list rather than a copy, so caller edits change the lines the
            // cursor walks over.
            get { return _allLineFormat; }
        }

        /// <summary>
        /// Public用のインデックス 行数カウント
        /// </summary>
        public int LineCount
        {
            // Counts every stored line, including empty-text lines that Parse creates for adjacent
            // separators.
            get { return _allLineFormat.Count; }
        }

        /// <summary>
        /// Public用のインデックス 行インデックス
        /// </summary>
        public int LineIndex
        {
            // Not clamped: it reads 0 even when no lines exist yet.
            get { return _inlineLastLineIndex; }
        }

        /// <summary>
        /// 行が存在
        /// </summary>
        private bool IsExistsLine
        {
            get { return 0 < _allLineFormat.Count; }
        }

        /// <summary>
        /// 行が1行目
        /// </summary>
        private bool IsLineIndexFirst
        {
            get { return _inlineLastLineIndex == 0; }
        }

        /// <summary>
        /// 行が最終行
        /// </summary>
        private bool IsLineIndexLast
        {
            get
            {
                // With no lines this reports "last line", so TrySeekNextCharacter stops instead of
                // indexing an empty list.
                if (!IsExistsLine) return true;
                return _inlineLastLineIndex == _allLineFormat.Count - 1;
            }
        }

        /// <summary>
        /// 行要素が存在
        /// </summary>
        private bool IsExistsLineFormat
        {
            get
            {
                if (!IsExistsLine) return false;
                // A line can hold zero formats, for example one passed empty to AddLine.
                return 0 < _allLineFormat[_inlineLastLineIndex].Count;
            }
        }

        /// <summary>
        /// 行要素が1要素目
        /// </summary>
        private bool IsLineFormatIndexFirst
        {
            get { return _inLineLastFormatIndex == 0; }
        }

        /// <summary>
        /// 行要素が最終要素
        /// </summary>
        private bool IsLineFormatIndexLast
        {
            get
            {
                // An empty line counts as already at its last format, so forward seeking falls
                // through to the next line.
                if (!IsExistsLineFormat) return true;
                return _inLineLastFormatIndex == _allLineFormat[_inlineLastLineIndex].Count - 1;
            }
        }

        /// <summary>
        /// 行要素に印字文字列が存在
        /// </summary>
        private bool IsExistsLineFormatText
        {
            get
            {
                if (!IsExistsLineFormat) return false;
                // Null and empty DrawingText both count as no text; the cursor then sits at text
                // index 0 with no character under it.
                return !string.IsNullOrEmpty(_allLineFormat[_inlineLastLineIndex][_inLineLastFormatIndex].DrawingText);
            }
        }

        /// <summary>
        /// 行要素の印字文字列が先頭
        /// </summary>
        private bool IsLineFormatTextIndexFirst
        {
            get { return _inLineLastTextIndex == 0; }
        }

        /// <summary>
        /// 行要素の印字文字列が末尾
        /// </summary>
        private bool IsLineFormatTextIndexLast
        {
            get
            {
                if (!IsExistsLineFormatText) return true;
                // A run without text is treated as already at its last character, so a forward
                // seek moves on to the next format instead of advancing inside nothing.
                return _inLineLastTextIndex == _allLineFormat[_inlineLastLineIndex][_inLineLastFormatIndex].DrawingText.Length - 1;
            }
        }

        #endregion

        #region 構築

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="isAnalyzeInline">行解析を行うならtrue</param>
        public LineBreakBuilder(bool isAnalyzeInline)
        {
            _allLineFormat = new List<List<TextFormat>>();
            // When false, GetDrawingLines returns every line and the cursor plays no part in
            // drawing.
            _isAnalyzeInline = isAnalyzeInline;
        }

        /// <summary>
        /// 印字文字列を分割します
        /// </summary>
        /// <param name="textFormats">解析対象文字</param>
        /// <param name="separator">改行文字</param>
        /// <param name="isRemoveSeparator">改行文字を除くならtrue、含むならfalse。</param>
        public void Parse(List<TextFormat> textFormats, char separator, bool isRemoveSeparator = true)
        {
            // Boxes the char so both overloads share the private Parse, which branches on the
            // runtime type.
            Parse(textFormats, (object)separator, isRemoveSeparator);
        }

        /// <summary>
        /// 印字文字列を分割します
        /// </summary>
        /// <param name="textFormats">解析対象文字</param>
        /// <param name="separator">改行文字</param>
        /// <param name="isRemoveSeparator">改行文字を除くならtrue、含むならfalse。</param>
        public void Parse(List<TextFormat> textFormats, string separator, bool isRemoveSeparator = true)
        {
            Parse(textFormats, (object)separator, isRemoveSeparator);
        }

        /// <summary>
        /// 印字済行数取得
        /// </summary>
        /// <returns></returns>
        public int GetDrawingLineCount()
        {
            // With inline analysis on this is always 1, because GetDrawingLines wraps the prefix
            // in a single list.
            return GetDrawingLines().Count;
        }

        /// <summary>
        /// 印字済行取得
        /// </summary>
        /// <returns></returns>
        public List<List<TextFormat>> GetDrawingLines()
        {
            // 行分割 行解析フラグを下げているなら、全行を返してあげてください。
            if (!_isAnalyzeInline)
            {
                // The stored list itself is returned, not a copy.
                return _allLineFormat;
            }

            // 行分割 行解析を行っているなら、
            // 現在の検索位置までの要素を返してあげてください。
            var formats = GetSeekInlineFormats();
            // The prefix is flattened across lines into one list, so line breaks before the cursor
            // are not kept in the result.
            return new List<List<TextFormat>>() { formats };
        }

        /// <summary>
        /// 次の文字へシークを行います
        /// </summary>
        /// <returns></returns>
        public bool TrySeekNextCharacter()
        {
            // 印字済の1文字を含む行での、印字文字列末尾でなかったら
            if (!IsLineFormatTextIndexLast)
            {
                // 印字文字列を、次の文字へ
                _inLineLastTextIndex++;
                return true;
            }

            // 行の中で印字済の1文字を含む行要素での、描画文字列列でなかったら
            if (!IsLineFormatIndexLast)
            {
                // 検索済み要素を、次の要素へ
                _inLineLastFormatIndex++;

                // 検索済み文字を、開始位置へ
                _inLineLastTextIndex = 0;
                // Entering a new format starts at its first character; if that format has no text,
                // the next call moves on again at once.
                return true;
            }

            //印字済の1文字を含む行が、行末尾でなかったら
            if (!IsLineIndexLast)
            {
                // 検索済み行を、次の行へ
                _inlineLastLineIndex++;

                // 検索済み要素を、開始位置へ
                _inLineLastFormatIndex = 0;

                // 検索済み文字位置を、開始位置へ
                _inLineLastTextIndex = 0;
                return true;
            }
            // False only on the last character of the last format of the last line; the indices
            // stay unchanged.
            return false;
        }

        /// <summary>
        /// 直前の文字へシークを行います
        /// </summary>
        /// <returns></returns>
        public bool TrySeekBackCharacter()
        {
            // 印字文字列が0以上なら
            if (!IsLineFormatTextIndexFirst)
            {
                // 印字文字列を、直前の文字へ
                _inLineLastTextIndex--;
                return true;
            }
            // 印字済み要素が0以上なら
            if (!IsLineFormatIndexFirst)
            {
                // 印字済み要素を、直前の要素へ
                _inLineLastFormatIndex--;
                // Stepping back into the previous format lands on its last character, mirroring
                // the forward step that lands on the first.
                SetLineFormatTextIndexToLast();
                return true;
            }

            // 印字済み行が0以上なら
            if (!IsLineIndexFirst)
            {
                // 印字済み行を、直前の行へ
                _inlineLastLineIndex--;
                // Order matters: the format index must point into the new line before
                // SetLineFormatTextIndexToLast reads that format's text.
                SetLineFormatIndexToLast();
                SetLineFormatTextIndexToLast();
                return true;
            }
            // False only when all three indices are 0; nothing changes.
            return false;
        }

        /// <summary>
        /// 印字済み行分割文字列を寄せます
        /// </summary>
        /// <param name="lines">行分割を行った防止が</param>
        public void AddLines(List<List<TextFormat>> lines)
        {
            // Appends without moving the cursor.
            _allLineFormat.AddRange(lines);
        }

        /// <summary>
        /// 印字済み行分割文字列を寄せます
        /// </summary>
        /// <param name="lineFormats">行分割を行った防止が</param>
        public void AddLine(List<TextFormat> lineFormats)
        {
            // The caller's list is stored as given.
            _allLineFormat.Add(lineFormats);
        }

        /// <summary>
        /// 検索用インデックスを指定した行へ移動させます
        /// </summary>
        /// <param name="lineIndex"></param>
        public void SeekLine(int lineIndex)
        {
            // The valid range is 0 to LineCount - 1; with no lines every value throws.
            if (lineIndex < 0 || _allLineFormat.Count - 1 < lineIndex) throw new ArgumentOutOfRangeException("lineIndex");

            // The cursor goes to the line's final character, so GetSeekInlineFormats then returns
            // this whole line and every line before it.
            _inlineLastLineIndex = lineIndex;

            // 印字済行の末尾へシーク

            // 印字済要素を末尾へ
            SetLineFormatIndexToLast();

            // 印字済み文字位置を末尾へ
            SetLineFormatTextIndexToLast();
        }
        #region 複数行

        /// <summary>
        /// 印字文字数をカウントして、
        /// </summary>
        /// <param name="drawingTextLength"></param>
        public void SeekDrawingText(int drawingTextLength)
        {
            // 現時点での文字数
            int drawingTextLengthCurrent = 0;

            // 行数
            for (int allLineIndex = 0; allLineIndex < LineCount; allLineIndex++)
            {
                // 現在の行
                _inlineLastLineIndex = allLineIndex;

                // 現在の行の配列
                List<TextFormat> textFormats = _allLineFormat[allLineIndex];

                // 書式数
                for (int formatIndex = 0; formatIndex < textFormats.Count; formatIndex++)
                {
                    // 現在の行状の要素
                    _inLineLastFormatIndex = formatIndex;

                    // 現在の行の中のある要素の1/N文字列
                    string drawingText = textFormats[formatIndex].DrawingText;

                    // 現在のnull非許容文字列
                    int drawingTextCount = 0;
                    // Null or empty runs add nothing to the running total but still move the
                    // format index. If the target exceeds the total, the loops end with the cursor
                    // on the last character of the last run visited.
                    if (!string.IsNullOrEmpty(drawingText)) drawingTextCount = drawingText.Length;

                    // 現在の文字数累積
                    drawingTextLengthCurrent += drawingTextCount;

                    // 目標文字数まで達したら
                    if (drawingTextLength <= drawingTextLengthCurrent)
                    {
                        // 検索済み文字数
                        _inLineLastTextIndex = drawingTextLength - (drawingTextLengthCurrent - drawingTextCount) - 1;

                        // 0未満を返さないように
                        if (_inLineLastTextIndex < 0) _inLineLastTextIndex = 0;
                        // Example: runs "abc" and "de" with drawingTextLength 4. After "abc" the
                        // total is 3; after "de" it is 5, which reaches 4. The text index is then
                        // 4 - (5 - 2) - 1 = 0, which is 'd', the 4th character. A length of 0
                        // gives -1, clamped to 0.
                        return;
                    }

                    // 達成せず。最終を暫定的に印字済み文字数へ
                    _inLineLastTextIndex = drawingTextCount - 1;

                    // 0未満を返さないように
                    if (_inLineLastTextIndex < 0) _inLineLastTextIndex = 0;
                }
            }
        }

        /// <summary>
        /// 検索した行までの行をすべて返します
        /// </summary>
        /// <returns></returns>
        public List<TextFormat> GetSeekInlineFormats()
        {
            // Builds the drawn prefix: all formats of lines before the cursor line, then the
            // cursor line's formats up to the cursor format, with that last one cut after the
            // cursor character.
            var retList = new List<TextFormat>();

            for (int lineIndex = 0; lineIndex < _allLineFormat.Count; lineIndex++)
            {
                // 印字済行での最終を超えているなら終了
                if (_inlineLastLineIndex < lineIndex) break;

                var currentLine = _allLineFormat[lineIndex];

                // 現在の行が、印字済行の行でないなら、要素をそのまま足す
                if (lineIndex < _inlineLastLineIndex)
                {
                    // Earlier lines are added whole, as the same TextFormat instances.
                    retList.AddRange(currentLine);
                }
                else
                {
                    // 現在の行が、印字済行の行であるなら

                    var formatLength = currentLine.Count;

                    // 要素を検索
                    for (int formatIndex = 0; formatIndex < formatLength; formatIndex++)
                    {
                        // 印字済行での印字済み要素での最終を超えているなら終了
                        if (_inLineLastFormatIndex < formatIndex) break;

                        var format = currentLine[formatIndex];
                        var formatDrawingText = format.DrawingText;

                        // 現在の要素が、
                        if ((formatIndex < _inLineLastFormatIndex) || formatDrawingText == null ||
                            formatDrawingText.Length <= _inLineLastTextIndex)
                        {
                            // Formats before the cursor format are added unchanged. So are formats
                            // with null text or text no longer than the cursor index, such as an
                            // empty run with index 0.
                            retList.Add(format);
                        }
                        else
                        {
                            // Cuts after the cursor character because the cursor is inclusive:
                            // "hello" with text index 1 gives "he". CreateNew builds a separate
                            // format, and the stored run is not altered here.
                            var contentText = format.DrawingText.Substring(0, _inLineLastTextIndex + 1);
                            retList.Add(format.CreateNew(contentText));
                        }
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// 現在の印字済位置までの印字文字列を返します
        /// </summary>
        /// <returns></returns>
        public string GetSeekInlineDrawingText()
        {
            // Joins the prefix's text via TextFormat.GetDrawingText.
            return TextFormat.GetDrawingText(GetSeekInlineFormats());
        }

        #endregion

        /// <summary>
        /// 検索関係なく、印字済み文字列を削除します
        /// </summary>
        public void RemoveSeekInlineFormats()
        {
            // Lines before the cursor line are removed from the front one at a time, so index 0
            // always holds the next line to process.
            for (int lineIndex = 0; lineIndex <= _inlineLastLineIndex; lineIndex++)
            {
                // Stops when the list runs out, for example if the cursor line lies beyond the
                // stored lines.
                if (_allLineFormat.Count < 1) break;

                // 印字済み行での最終より、現在行距離が近い場合
                if (lineIndex < _inlineLastLineIndex)
                {
                    // 先頭要素を削除
                    _allLineFormat.RemoveAt(0);
                    continue;
                }

                // 印字済み行での最終と、現在行の距離が同じ場合

                // 処理対象行を取得する
                var textFormats = _allLineFormat[0];

                // 現在の行検索
                // 印字済要素からの検索
                for (int inLineFormatIndex = 0; inLineFormatIndex <= _inLineLastFormatIndex; inLineFormatIndex++)
                {
                    if (textFormats.Count < 1) break;

                    // 印字済み要素より、
                    if (inLineFormatIndex < _inLineLastFormatIndex)
                    {
                        // Formats before the cursor format were fully drawn and are dropped from
                        // the front of the line.
                        textFormats.RemoveAt(0);
                        continue;
                    }

                    var format = textFormats[0];
                    var drawingText = format.DrawingText;
                    // The undrawn part starts one past the cursor: "hello" with text index 1 keeps
                    // start 2 and length 3, giving "llo".
                    int drawingIndex = _inLineLastTextIndex + 1;
                    int drawingLength = string.IsNullOrEmpty(drawingText) ? 0 : drawingText.Length - drawingIndex;

                    // null文字存在に対して　もしくは印字する文字がないなら
                    if (string.IsNullOrEmpty(drawingText) || drawingLength < 1)
                    {
                        // Empty runs and runs whose every character was drawn are removed
                        // entirely.
                        textFormats.RemoveAt(0);
                    }
                    else
                    {
                        // Keeps only the undrawn tail of this run's text.
                        format.DrawingText = drawingText.Substring(drawingIndex, drawingLength);
                    }
                }

                // 印字済み行に要素がなくなってしまったら、行そのものを削除
                if (textFormats.Count < 1)
                {
                    // A cursor line left empty is removed, so the first remaining line starts with
                    // undrawn content.
                    _allLineFormat.RemoveAt(0);
                    continue;
                }
            }

            // The cursor returns to the start because the remaining content now begins at index 0.
            _inlineLastLineIndex = 0;
            _inLineLastFormatIndex = 0;
            _inLineLastTextIndex = 0;
        }

        #endregion

        #region

        /// <summary>
        /// 印字文字列を分割します ※ジェネリック排除用 外部向けに公開は避けてください
        /// </summary>
        /// <param name="textFormats"></param>
        /// <param name="separator"></param>
        /// <param name="isRemoveSeparator"></param>
        private void Parse(List<TextFormat> textFormats, object separator, bool isRemoveSeparator)
        {
            //
            // 1行目を処理
            //
            var allLineFormat = new List<TextFormat>();
            // A first line is appended even for an empty input, so each Parse call adds at least
            // one line; lines from earlier calls stay.
            _allLineFormat.Add(allLineFormat);

            // 描画文字列が文字数不足と判断したら、改行して書式生成を繰り返す。
            for (int formatIndex = 0; formatIndex < textFormats.Count; formatIndex++)
            {
                // 今回の文字列
                var format = textFormats[formatIndex];

                // 今回の文字列
                var formatDrawingText = format.DrawingText;
                // Null text is treated as empty, which splits into a single piece, so the format
                // is kept as is.
                if (formatDrawingText == null) formatDrawingText = string.Empty;


                // 改行文字で分割
                string strSeparator = string.Empty;
                string[] splitDrawingTexts = null;
                if (separator is char)
                {
                    var chSeparator = (char)separator;
                    // The separator is also kept as a string, so it can be appended back to pieces
                    // when isRemoveSeparator is false.
                    strSeparator = new string(chSeparator, 1);
                    splitDrawingTexts = formatDrawingText.Split(chSeparator);
                }
                else if (separator is string)
                {
                    strSeparator = (separator as string);
                    // StringSplitOptions.None keeps empty pieces: "a" + sep + sep + "b" yields
                    // "a", "" and "b", so an empty-text format gets a line of its own.
                    splitDrawingTexts = formatDrawingText.Split(new string[] { strSeparator }, StringSplitOptions.None);
                }
                else
                {
                    // The public overloads pass only char or string; any other type throws.
                    throw new ArgumentException();
                }

                // 分割文字列を含む場合は
                if (!isRemoveSeparator)
                {
                    // Only pieces that were followed by a separator get it back, that is all but
                    // the last: "a\nb" gives "a\n" and "b".
                    for (int i = 0; i < splitDrawingTexts.Length - 1; i++)
                    {
                        // 改行コードを復元
                        splitDrawingTexts[i] += strSeparator;
                    }
                }


                // 分割されなかったら
                if (splitDrawingTexts.Length < 2)
                {
                    // 書式を追記
                    allLineFormat.Add(format);
                    // A run without a separator joins the current line as the same instance, not a
                    // copy.
                    continue;
                }

                // 分割されたら、元テキスト分だけ生成を繰り返す
                for (int splitIndex = 0; splitIndex < splitDrawingTexts.Length; splitIndex++)
                {
                    string currentDrawingText = splitDrawingTexts[splitIndex];

                    // 書式を追記
                    var allNewLineFormat = format.CreateNew(currentDrawingText);
                    // Each piece becomes a new format; the first piece continues the current line
                    // after any earlier runs already on it.
                    allLineFormat.Add(allNewLineFormat);

                    // 末尾以外は 改行 を追加
                    if (splitIndex < splitDrawingTexts.Length - 1)
                    {
                        // 改行を追記
                        allLineFormat = new List<TextFormat>();
                        // A separator closes the current line, and the next piece and any
                        // following runs go to the new one. Example: runs "x\ny" then "z" give
                        // lines ["x"] and ["y", "z"].
                        this._allLineFormat.Add(allLineFormat);
                    }
                }
            }
        }

        /// <summary>
        /// 印字済み行要素中の、まだ印字されてない要素にシークを行います（.NET4.0用 4.0以上ならLINQでOKでしょう。）
        /// </summary>
        private void SetLineFormatIndexToLast()
        {
            // Needs _inlineLastLineIndex to be a valid line; an empty line gives format index 0.
            int length = _allLineFormat[_inlineLastLineIndex].Count;

            // 要素が0以上なら、その末尾を返す
            int result = 0;
            if (0 < length) result = length - 1;

            _inLineLastFormatIndex = result;
        }

        /// <summary>
        /// 印字済み行要素の文字数の末尾へシークを行います
        /// </summary>
        private void SetLineFormatTextIndexToLast()
        {
            int result = 0;

            // Reads the format at the current indices, so the format index must already be set for
            // this line.
            if (IsExistsLineFormatText)
            {
                string sTemp = _allLineFormat[_inlineLastLineIndex][_inLineLastFormatIndex].DrawingText;
                if (!string.IsNullOrEmpty(sTemp) && 0 < sTemp.Length) result = sTemp.Length - 1;
            }

            // Missing or empty text leaves index 0.
            _inLineLastTextIndex = result;
        }
        #endregion
     }
 }
