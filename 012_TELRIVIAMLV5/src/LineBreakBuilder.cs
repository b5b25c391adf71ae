/*
 * Splits a list of TextFormat runs into lines at a separator and keeps a cursor made of three
 * indices: line, run within the line, and character within the run's DrawingText. The cursor marks
 * the last character already shown. Parse, AddLine and AddLines fill the line list. SeekLine,
 * SeekDrawingText and the TrySeek methods move the cursor. GetSeekInlineFormats returns everything
 * up to and including the cursor, and RemoveSeekInlineFormats drops that part and resets the
 * cursor to the start. GetDrawingLines returns every line, or in inline mode only the shown part
 * as a single line.
 */
using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5
{
	/// <summary>
	/// 複数行のTextFormatの分割を担当する
	/// </summary>
	public class LineBreakBuilder
	{
		// 改行で切った位置はLisT//TextFormat が行
		private List<List<TextFormat>> _allLineFormat;

		// インライン処理用
		private readonly bool _isAnalyzeInline; // インライン処理を行うか 切替
		/// <summary>
		/// The three indices form an inclusive cursor, so the character they point at counts as
		/// already shown. All start at 0, which points at the first character before any seek.
		/// </summary>
		private int _inlineLastLineIndex; // 前回取得した行インデックス
		private int _inLineLastFormatIndex; // 前回取得した1行あたりの列インデックス
		private int _inLineLastTextIndex; // 前回取得した1列あたりの文字インデックス

		public LineBreakBuilder(bool isAnalyzeInline)
		{
			_allLineFormat = new List<List<TextFormat>>();
			_isAnalyzeInline = isAnalyzeInline;
		}

		public List<List<TextFormat>> AllLineFormat
		{
			get
			{
				return _allLineFormat;
			}
		}

		public int LineCount
		{
			get
			{
				return _allLineFormat.Count;
			}
		}

		public int LineIndex
		{
			get
			{
				return _inlineLastLineIndex;
			}
		}

		/// <summary>
		/// 改行リストは１行以上存在するか
		/// </summary>
		private bool IsExistsLine
		{
			get
			{
				return 0 < _allLineFormat.Count;
			}
		}

		/// <summary>
		/// 改行リストは最初のindexを参照している
		/// </summary>
		private bool IsLineIndexFirst
		{
			get
			{
				return _inlineLastLineIndex == 0;
			}
		}

		/// <summary>
		/// 改行リストは最後のindexを参照している
		/// </summary>
		private bool IsLineIndexLast
		{
			get
			{
				// With no lines this reports being on the last line, so TrySeekNextCharacter stops
				// instead of indexing into an empty list.
				if (!IsExistsLine)
				{
					return true;
				}
				else
				{
					return _inlineLastLineIndex == _allLineFormat.Count - 1;
				}
			}
		}

		/// <summary>
		/// １行の列リストは１列以上存在するか
		/// </summary>
		private bool IsExistsLineFormat
		{
			get
			{
				if (!IsExistsLine)
				{
					return false;
				}
				return 0 < _allLineFormat[_inlineLastLineIndex].Count;
			}
		}

		/// <summary>
		/// １行の列リストは最初のindexを参照している
		/// </summary>
		private bool IsLineFormatIndexFirst
		{
			get
			{
				return _inLineLastFormatIndex == 0;
			}
		}

		/// <summary>
		/// １行の列リストは最後のindexを参照している
		/// </summary>
		private bool IsLineFormatIndexLast
		{
			get
			{
				// An empty line counts as being on its last run, so forward seeking moves on to
				// the next line.
				if (!IsExistsLineFormat)
				{
					return true;
				}
				else
				{
					return _inLineLastFormatIndex == _allLineFormat[_inlineLastLineIndex].Count - 1;
				}
			}
		}

		/// <summary>
		/// フォーマットは１つ以上存在するか
		/// </summary>
		private bool IsExistsLineFormatText
		{
			get
			{
				if (!IsExistsLineFormat)
				{
					return false;
				}
				return !string.IsNullOrEmpty(_allLineFormat[_inlineLastLineIndex][_inLineLastFormatIndex].DrawingText);
			}
		}

		/// <summary>
		/// 文字列リストは最初のindexを参照している
		/// </summary>
		private bool IsLineFormatTextIndexFirst
		{
			get
			{
				return _inLineLastTextIndex == 0;
			}
		}

		/// <summary>
		/// 文字列のインデックスは最後を参照している
		/// </summary>
		private bool IsLineFormatTextIndexLast
		{
			get
			{
				// A null or empty run counts as fully passed, so forward seeking skips over it.
				if (!IsExistsLineFormatText)
				{
					return true;
				}
				else
				{
					return _inLineLastTextIndex == _allLineFormat[_inlineLastLineIndex][_inLineLastFormatIndex].DrawingText.Length - 1;
				}
			}
		}

		/// <summary>
		/// 指定ラインブレークで分割する
		/// </summary>
		/// <param name="textFormats">実データ</param>
		/// <param name="separator">改行コード</param>
		/// <param name="isRemoveSeparator">
		/// true:分割時に改行コードを削除する
		/// false:分割時に改行コードを残す
		/// </param>
		public void Parse(List<TextFormat> textFormats, char separator, bool isRemoveSeparator = true)
		{
			Parse(textFormats, (object)separator, isRemoveSeparator);
		}

		/// <summary>
		/// 文字列ラインブレークで分割する
		/// </summary>
		/// <param name="textFormats"></param>
		/// <param name="separator"></param>
		/// <param name="isRemoveSeparator"></param>
		public void Parse(List<TextFormat> textFormats, string separator, bool isRemoveSeparator = true)
		{
			Parse(textFormats, (object)separator, isRemoveSeparator);
		}

		public int GetDrawingLineCount()
		{
			return GetDrawingLines().Count;
		}

		public List<List<TextFormat>> GetDrawingLines()
		{
			// In inline mode the result is always one line built from the shown runs, so
			// GetDrawingLineCount returns 1 there.
			if (!_isAnalyzeInline)
			{
				return _allLineFormat;
			}
			List<TextFormat> formats = GetSeekInlineFormats();
			List<List<TextFormat>> lineFormats = new List<List<TextFormat>>
			{
				formats
			};
			return lineFormats;
		}

		public void AddLines(List<List<TextFormat>> lines)
		{
			_allLineFormat.AddRange(lines);
		}

		public void AddLine(List<TextFormat> lineFormats)
		{
			_allLineFormat.Add(lineFormats);
		}

		public void SeekLine(int lineIndex)
		{
			// The valid range is 0 to LineCount - 1, so on an empty builder every call throws.
			if (lineIndex < 0 || _allLineFormat.Count - 1 < lineIndex)
			{
				throw new ArgumentOutOfRangeException("lineIndex");
			}
			_inlineLastLineIndex = lineIndex;
			// Putting the cursor on the last character of the line's last run makes that whole
			// line, and every line before it, count as shown.
			SetLineFormatIndexToLast();
			SetLineFormatTextIndexToLast();
		}

		public void SeekDrawingText(int drawingTextLength)
		{
			// pos is the running character total across all runs. Line breaks add nothing to it
			// unless the separator was kept in the text.
			int pos = 0;
			for (int i = 0; i < LineCount; i++)
			{
				_inlineLastLineIndex = i;
				List<TextFormat> formats = _allLineFormat[i];
				for (int j = 0; j < formats.Count; j++)
				{
					_inLineLastFormatIndex = j;
					string txt = formats[j].DrawingText;
					int length = 0;
					if (!string.IsNullOrEmpty(txt))
					{
						length = txt.Length;
					}
					pos += length;
					if (drawingTextLength <= pos)
					{
						// Example with runs "abc" and "de" and a target of 4: after "abc" pos is
						// 3, which is still short, and after "de" pos is 5. The index becomes 4 -
						// (5 - 2) - 1 = 0, pointing at 'd', the fourth character.
						_inLineLastTextIndex = drawingTextLength - (pos - length) - 1;
						// A target of 0 gives -1 here, which is clamped to 0, so the first
						// character still counts as shown.
						if (_inLineLastTextIndex < 0)
						{
							_inLineLastTextIndex = 0;
						}
						return;
					}
					else
					{
						// If the target exceeds the total, the loops end with the cursor on the
						// last character of the last run.
						_inLineLastTextIndex = length - 1;
						if (_inLineLastTextIndex < 0)
						{
							_inLineLastTextIndex = 0;
						}
					}
				}
			}
		}

		public List<TextFormat> GetSeekInlineFormats()
		{
			List<TextFormat> formats = new List<TextFormat>();
			for (int i = 0; i < _allLineFormat.Count; i++)
			{
				if (_inlineLastLineIndex < i)
				{
					break;
				}
				List<TextFormat> texts = _allLineFormat[i];
				if (i < _inlineLastLineIndex)
				{
					formats.AddRange(texts);
				}
				else
				{
					for (int j = 0; j < texts.Count; j++)
					{
						if (_inLineLastFormatIndex < j)
						{
							break;
						}
						TextFormat format = texts[j];
						string txt = format.DrawingText;
						// Runs before the cursor run, runs with null text, and runs too short for
						// the character index are added whole as the same objects.
						if (j < _inLineLastFormatIndex || txt == null || txt.Length <= _inLineLastTextIndex)
						{
							formats.Add(format);
						}
						else
						{
							// The cursor character is inclusive, hence the + 1: index 1 in "cde"
							// yields "cd".
							string text = format.DrawingText.Substring(0, _inLineLastTextIndex + 1);
							formats.Add(format.CreateNew(text));
						}
					}
				}
			}
			return formats;
		}

		public string GetSeekInlineDrawingText()
		{
			return TextFormat.GetDrawingText(GetSeekInlineFormats());
		}

		public bool TrySeekNextCharacter()
		{
			// Steps to the next character in the run, else to the next run, else to the next line.
			// It returns false only when all three are at their last position.
			if (!IsLineFormatTextIndexLast)
			{
				_inLineLastTextIndex++;
				return true;
			}
			else if (!IsLineFormatIndexLast)
			{
				_inLineLastFormatIndex++;
				// The character index resets to 0 even if the new run is empty;
				// IsLineFormatTextIndexLast then treats that run as passed on the next call.
				_inLineLastTextIndex = 0;
				return true;
			}
			else if (!IsLineIndexLast)
			{
				_inlineLastLineIndex++;
				_inLineLastFormatIndex = 0;
				_inLineLastTextIndex = 0;
				return true;
			}
			return false;
		}

		public bool TrySeekBackCharacter()
		{
			if (!IsLineFormatTextIndexFirst)
			{
				_inLineLastTextIndex--;
				return true;
			}
			if (!IsLineFormatIndexFirst)
			{
				_inLineLastFormatIndex--;
				// Stepping back into a previous run or line lands on its last character, mirroring
				// forward seeking.
				SetLineFormatTextIndexToLast();
				return true;
			}
			if (!IsLineIndexFirst)
			{
				_inlineLastLineIndex--;
				SetLineFormatIndexToLast();
				SetLineFormatTextIndexToLast();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 描画提供のため、既に描画完了した分を削除する。
		/// </summary>
		public void RemoveSeekInlineFormats()
		{
			// The front line is removed on each pass, so index 0 always holds the line being
			// trimmed and i only counts passes.
			for (int i = 0; i <= _inlineLastLineIndex; i++)
			{
				if (_allLineFormat.Count < 1)
				{
					break;
				}
				if (i < _inlineLastLineIndex)
				{
					_allLineFormat.RemoveAt(0);
					continue;
				}

				List<TextFormat> formats = _allLineFormat[0];
				for (int j = 0; j <= _inLineLastFormatIndex; j++)
				{
					if (formats.Count < 1)
					{
						break;
					}
					if (j < _inLineLastFormatIndex)
					{
						formats.RemoveAt(0);
						continue;
					}

					TextFormat format = formats[0];
					string txt = format.DrawingText;
					// Keeps only the text after the cursor character: for "cde" at index 1, start
					// is 2, length is 1, and "e" remains. The run object is changed in place.
					int start = _inLineLastTextIndex + 1;
					int length = (txt == null ? 0 : txt.Length) - start;
					if (string.IsNullOrEmpty(txt)|| length < 1)
					{
						formats.RemoveAt(0);
					}
					else
					{
						format.DrawingText = txt.Substring(start, length);
					}
				}
				// A line left with no runs is dropped.
				if (formats.Count < 1)
				{
					_allLineFormat.RemoveAt(0);
				}
			}
			// The cursor goes back to the first character of what remains.
			_inlineLastLineIndex = 0;
			_inLineLastFormatIndex = 0;
			_inLineLastTextIndex = 0;
		}

		/// <summary>
		/// 改行単位で文字列を区切る
		/// </summary>
		/// <param name="textFormats">実データ</param>
		/// <param name="separator">改行コード</param>
		/// <param name="isRemoveSeparator">
		/// true:分割時に改行コードを削除する
		/// false:分割時に改行コードを残す
		/// </param>
		private void Parse(List<TextFormat> textFormats, object separator, bool isRemoveSeparator)
		{
			List<TextFormat> lineFormats = new List<TextFormat>();
			// Each Parse call opens a new line, so text from separate calls is never joined onto
			// one line.
			_allLineFormat.Add(lineFormats);
			for (int i = 0; i < textFormats.Count; i++)
			{
				TextFormat format = textFormats[i];

				// 改行単位の文字列リストを作る
				string drawingText = format.DrawingText;
				// Null text is treated as empty so that Split can run on it.
				if (drawingText == null)
				{
					drawingText = string.Empty;
				}
				string newLine = string.Empty;
				string[] lines = null;
				if (separator is char)
				{
					char separatorChar = (char)separator;
					newLine = new string(separatorChar, 1);
					lines = drawingText.Split(separatorChar);
				}
				else if (separator is string)
				{
					newLine = separator as string;
					lines = drawingText.Split(new string[] { newLine }, StringSplitOptions.None);
				}
				else
				{
					throw new ArgumentException();
				}

				// 改行コードを残す場合は、改行した行の末尾に改行コードを再度つける
				if (!isRemoveSeparator)
				{
					for (int j = 0; j < lines.Length - 1; j++)
					{
						// The last piece gets no separator because it is the text after the final
						// break.
						lines[j] += newLine;
					}
				}

				// 改行なしの文字列なら、一旦現在の改行リストに追加して、次のformatへ
				if (lines.Length < 2)
				{
					// A run with no separator is stored as the same object, not recreated through
					// CreateNew.
					lineFormats.Add(format);
					continue;
				}

				// Example with '\n': runs "ab\nc" and "d" give the lines [ab] and [c, d], and
				// "a\n" gives "a" followed by an empty run on a new line.
				for (int j = 0; j < lines.Length; j++)
				{
					string line = lines[j];
					lineFormats.Add(format.CreateNew(line));
					if (j < lines.Length - 1)
					{
						lineFormats = new List<TextFormat>();
						_allLineFormat.Add(lineFormats);
					}
				}
			}
		}

		/// <summary>
		/// 前回描画した場所をマーキング
		/// </summary>
		private void SetLineFormatIndexToLast()
		{
			// An empty line leaves the run index at 0.
			int count = _allLineFormat[_inlineLastLineIndex].Count;
			int value = 0;
			if (0 < count)
			{
				value = count - 1;
			}
			_inLineLastFormatIndex = value;
		}
		private void SetLineFormatTextIndexToLast()
		{
			// Null or empty text leaves the character index at 0.
			int value = 0;
			if (IsExistsLineFormatText)
			{
				string txt = _allLineFormat[_inlineLastLineIndex][_inLineLastFormatIndex].DrawingText;

				// txt.Lengthは1以上確定
				if (!string.IsNullOrEmpty(txt) && 0 < txt.Length)
				{
					value = txt.Length - 1;
				}
			}
			_inLineLastTextIndex = value;
		}
	}
}
