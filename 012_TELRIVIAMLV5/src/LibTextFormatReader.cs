using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5
{
	/// <summary>
	/// 텍스트 형식
	/// </summary>
	public class TextFormat : ICloneable
	{
		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="drawingText">인쇄할 내용</param>
		/// <param name="isBold">굵게 여부</param>
		/// <param name="isItalic">기울임 여부</param>
		/// <param name="isUnderLine">밑줄 여부</param>
		public TextFormat(string drawingText, bool isBold, bool isItalic, bool isUnderLine)
		{
			DrawingText = drawingText;
			IsBold = isBold;
			IsItalic = isItalic;
			IsUnderLine = isUnderLine;
		}

		/// <summary>
		/// 인쇄할 내용
		/// </summary>
		public string DrawingText { get; set; }

		/// <summary>
		/// 굵게 여부
		/// </summary>
		public bool IsBold { get; set; }

		/// <summary>
		/// 기울임 여부
		/// </summary>
		public bool IsItalic { get; set; }

		/// <summary>
		/// 밑줄 여부
		/// </summary>
		public bool IsUnderLine { get; set; }

		/// <summary>
		/// 객체의 복제
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			return new TextFormat(DrawingText, IsBold, IsItalic, IsUnderLine);
		}

		/// <summary>
		/// 현재 텍스트 형식이 전달받은 텍스트 형식과 동일한지 확인합니다.
		/// </summary>
		/// <param name="textFormat">텍스트 형식</param>
		/// <returns>Boolean값</returns>
		public bool IsEqualFormat(TextFormat textFormat)
		{
			// Only the style flags are compared; DrawingText is ignored, so two runs with
			// different text count as the same format.
			if (IsBold != textFormat.IsBold) return false;
			if (IsItalic != textFormat.IsItalic) return false;
			if (IsUnderLine != textFormat.IsUnderLine) return false;
			return true;
		}

		/// <summary>
		/// <para>인쇄할 내용을 새롭게 설정한 새 객체를 생성합니다.</para>
		/// <para>다른 속성은 객체의 값과 동일합니다.</para>
		/// </summary>
		/// <param name="drawingText">인쇄할 내용</param>
		/// <returns>텍스트 형식 객체</returns>
		public TextFormat CreateNew(string drawingText)
		{
			TextFormat oTextFormat = this.Clone() as TextFormat;
			oTextFormat.DrawingText = drawingText;
			return oTextFormat;
		}

		/// <summary>
		/// <para>지정한 인쇄할 내용을 형식에 맞춰 치환합니다.</para>
		/// </summary>
		/// <param name="formatLines">다수 행의 형식</param>
		/// <param name="oldValue">치환 전 인쇄할 내용</param>
		/// <param name="newValue">치환 후 인쇄할 내용</param>
		public static void ReplaceText(IEnumerable<IEnumerable<TextFormat>> formatLines, string oldValue, string newValue)
		{
			foreach (IEnumerable<TextFormat> formats in formatLines)
			{
				TextFormat.ReplaceText(formats, oldValue, newValue);
			}
		}

		/// <summary>
		/// <para>지정한 인쇄할 내용을 형식에 맞춰 치환합니다.</para>
		/// </summary>
		/// <param name="formats">형식 모음</param>
		/// <param name="oldValue">치환 전 인쇄할 내용</param>
		/// <param name="newValue">치환 후 인쇄할 내용</param>
		public static void ReplaceText(IEnumerable<TextFormat> formats, string oldValue, string newValue)
		{
			foreach (TextFormat format in formats)
			{
				format.ReplaceText(oldValue, newValue);
			}
		}

		/// <summary>
		/// <para>지정한 인쇄할 내용을 형식에 맞춰 치환합니다.</para>
		/// </summary>
		/// <param name="oldValue">치환 전 인쇄할 내용</param>
		/// <param name="newValue">치환 후 인쇄할 내용</param>
		public void ReplaceText(string oldValue, string newValue)
		{
			// Null or empty text is left as it is; oldValue must be non-null and non-empty, or
			// string.Replace throws.
			if (string.IsNullOrEmpty(DrawingText))
			{
				return;
			}

			DrawingText = DrawingText.Replace(oldValue, newValue);
		}

		/// <summary>
		/// 인쇄할 내용을 이어붙인 문자열을 구합니다.
		/// </summary>
		/// <param name="textFormats">형식 모음</param>
		/// <returns>문자열</returns>
		public static string GetDrawingText(IEnumerable<TextFormat> textFormats)
		{
			StringBuilder drawingText = new StringBuilder();

			foreach (var item in textFormats)
			{
				drawingText.Append(item.DrawingText);
			}

			return drawingText.ToString();
		}

		/// <summary>
		/// 이어 붙인 인쇄할 내용의 문자열 길이를 구합니다.
		/// </summary>
		/// <param name="textFormats">형식 모음</param>
		/// <returns>문자열 길이</returns>
		public static int GetDrawingTextLength(IEnumerable<TextFormat> textFormats)
		{
			return TextFormat.GetDrawingText(textFormats).Length;
		}

		/// <summary>
		/// 연속으로 있는 형식이 기존과 동일하면 인쇄할 내용을 결합하여 하나의 키로 치환합니다.
		/// </summary>
		/// <param name="formats">중복 제거 대상 형식</param>
		/// <returns>중복 제거 완료된 형식</returns>
		public static List<TextFormat> MergeFormats(List<TextFormat> formats)
		{
			// Adjacent runs with the same style are joined into one run, and empty runs are
			// dropped. For example, bold "a", bold "b", plain "c" becomes bold "ab" and plain "c".
			List<TextFormat> mergedFormats = new List<TextFormat>();

			StringBuilder drawingTextBuilder = null;
			TextFormat oldFormat = null;

			foreach (var newFormat in formats)
			{
				if (string.IsNullOrEmpty(newFormat.DrawingText))
				{
					continue;
				}

				if (oldFormat == null)
				{
					drawingTextBuilder = new StringBuilder(newFormat.DrawingText);
					oldFormat = newFormat;
				}
				else if (oldFormat.IsEqualFormat(newFormat))
				{
					drawingTextBuilder.Append(newFormat.DrawingText);
				}
				else
				{
					mergedFormats.Add(oldFormat.CreateNew(drawingTextBuilder.ToString()));

					drawingTextBuilder = new StringBuilder(newFormat.DrawingText);
					oldFormat = newFormat;
				}
			}

			// If every input run is empty, or there is no input, one plain empty run is returned,
			// so the result always has at least one element.
			if (oldFormat == null)
			{
				drawingTextBuilder = new StringBuilder();
				oldFormat = new TextFormat(string.Empty, false, false, false);
			}

			mergedFormats.Add(oldFormat.CreateNew(drawingTextBuilder.ToString()));

			return mergedFormats;
		}
	}

	/// <summary>
	/// 텍스트 형식 리더
	/// </summary>
	public class TextFormatReader : ICloneable
	{
		#region 태그
		/// <summary>
		/// 태그 정보
		/// </summary>
		private class Tag
		{
			/// <summary>
			/// 생성자
			/// </summary>
			/// <param name="key">키</param>
			/// <param name="index">인덱스</param>
			public Tag(string key, int index)
			{
				Key = key;
				Index = index;
			}

			/// <summary>
			/// 키
			/// </summary>
			public string Key { get; set; }

			/// <summary>
			/// 인덱스
			/// </summary>
			public int Index { get; set; }
		}

		/// <summary>
		/// 태그 모음
		/// </summary>
		private static class Tags
		{
			/// <summary>
			/// 시작 Bold 태그
			/// </summary>
			public const string BoldStartTag = "<b>";

			/// <summary>
			/// 종료 Bold 태그
			/// </summary>
			public const string BoldEndTag = "</b>";

			/// <summary>
			/// 시작 Italic 태그
			/// </summary>
			public const string ItalicStartTag = "<i>";

			/// <summary>
			/// 종료 Italic 태그
			/// </summary>
			public const string ItalicEndTag = "</i>";

			/// <summary>
			/// 시작 UnderLine 태그
			/// </summary>
			public const string UnderLineStartTag = "<u>";

			/// <summary>
			/// 종료 UnderLine 태그
			/// </summary>
			public const string UnderLineEndTag = "</u>";
		}
		#endregion

		/// <summary>
		/// Each stack count is the current nesting depth of its tag, and a run gets a style when
		/// its count is above zero.
		/// </summary>
		private bool _isEnabledFormat = false;
		private int _boldStackCount = 0;
		private int _italicStackCount = 0;
		private int _underLineStackCount = 0;
		/// <summary>
		/// These flags stay set once an end tag has driven its count below zero, even if later
		/// start tags bring the count back to zero.
		/// </summary>
		private bool _isItalicEndTagBeforeStartTag = false;
		private bool _isBoldEndTagBeforeStartTag = false;
		private bool _isUnderLineEndTagBeforeStartTag = false;

		private List<TextFormat> _textFormats = new List<TextFormat>();

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="isEnabledFormat">형식 사용 여부</param>
		public TextFormatReader(bool isEnabledFormat)
		{
			this._isEnabledFormat = isEnabledFormat;
		}

		/// <summary>
		/// 형식 사용 여부
		/// </summary>
		public bool IsEnabledFormat
		{
			get
			{
				return this._isEnabledFormat;
			}
		}

		/// <summary>
		/// 유효성 여부
		/// </summary>
		public bool IsValid
		{
			get
			{
				if (_isBoldEndTagBeforeStartTag == true) return false;
				if (_isItalicEndTagBeforeStartTag == true) return false;
				if (_isUnderLineEndTagBeforeStartTag == true) return false;
				if (_boldStackCount != 0) return false;
				if (_italicStackCount != 0) return false;
				if (_underLineStackCount != 0) return false;
				return true;
			}
		}

		/// <summary>
		/// 유효하지 않음
		/// </summary>
		public bool IsInvalid
		{
			get
			{
				return !IsValid;
			}
		}

		/// <summary>
		/// 형식의 개수
		/// </summary>
		public int FormatCount
		{
			get
			{
				return this._textFormats.Count;
			}
		}

		/// <summary>
		/// 객체의 복제
		/// </summary>
		/// <returns>복제된 객체</returns>
		public object Clone()
		{
			// Each run is cloned, so changing the copy's formats does not change this reader's
			// formats.
			TextFormatReader other = new TextFormatReader(this.IsEnabledFormat);

			other._isEnabledFormat = this._isEnabledFormat;

			other._boldStackCount = this._boldStackCount;
			other._italicStackCount = this._italicStackCount;
			other._underLineStackCount = this._underLineStackCount;

			other._isBoldEndTagBeforeStartTag = this._isBoldEndTagBeforeStartTag;
			other._isItalicEndTagBeforeStartTag = this._isItalicEndTagBeforeStartTag;
			other._isUnderLineEndTagBeforeStartTag = this._isUnderLineEndTagBeforeStartTag;

			if (this._textFormats != null)
			{
				other._textFormats = new List<TextFormat>();
				foreach (var format in this._textFormats)
				{
					other._textFormats.Add(format.Clone() as TextFormat);
				}
			}

			return other;
		}

		/// <summary>
		/// 원문을 분석합니다.
		/// </summary>
		/// <param name="rawText">원문</param>
		public void Parse(string rawText)
		{
			// Each pass first emits the text before the nearest tag, then consumes that tag. For
			// example, "a<b>c</b>" gives a plain run "a" and a bold run "c".
			string nextRawText = rawText;
			while (true)
			{
				if (string.IsNullOrEmpty(nextRawText))
				{
					break;
				}

				Tag firstTag = null;
				var findedTags = GetFormatIndexes(nextRawText);
				if (findedTags.Any())
				{
					firstTag = findedTags.First();
				}

				AddTextFormat(firstTag, nextRawText, out nextRawText);
				AnalyzeTag(firstTag, nextRawText, out nextRawText);
			}

			// Input that is empty or made only of tags still gives a single empty plain run.
			if (_textFormats.Count < 1)
			{
				_textFormats.Add(new TextFormat(string.Empty, false, false, false));
			}
		}

		/// <summary>
		/// 속성 값을 초기화합니다.
		/// </summary>
		public void Clear()
		{
			// Only the runs are cleared; the tag counts and error flags are kept, so a later Parse
			// continues the same nesting state.
			this._textFormats.Clear();
		}

		/// <summary>
		/// 출력할 문구를 찾습니다.
		/// </summary>
		/// <param name="isEnabledFormat">서식 사용 여부</param>
		/// <param name="rawText">원문</param>
		/// <returns>출력할 문구</returns>
		public static string GetDrawingText(bool isEnabledFormat, string rawText)
		{
			if (string.IsNullOrEmpty(rawText) || !isEnabledFormat)
			{
				return rawText;
			}

			// Tags are removed without any check of how they pair, so unmatched tags also
			// disappear from the result.
			return rawText.Replace(Tags.BoldStartTag, "").Replace(Tags.BoldEndTag, "")
				.Replace(Tags.ItalicStartTag, "").Replace(Tags.ItalicEndTag, "")
				.Replace(Tags.UnderLineStartTag, "").Replace(Tags.UnderLineEndTag, "");
		}

		/// <summary>
		/// 텍스트 형식을 구합니다.
		/// </summary>
		/// <returns>텍스트 형식</returns>
		public List<TextFormat> GetFormats()
		{
			// The live list is returned, not a copy, so the caller's changes affect this reader.
			return this._textFormats;
		}

		/// <summary>
		/// 문자열에서 태그의 첫번째 인덱스를 찾습니다.
		/// </summary>
		/// <param name="rawText">원본 텍스트</param>
		/// <returns>태그의 첫번째 인덱스</returns>
		private IOrderedEnumerable<Tag> GetFormatIndexes(string rawText)
		{
			var searchTags = new List<Tag>();
			// When formatting is disabled no tags are searched for, and the whole text becomes one
			// plain run.
			if (IsEnabledFormat == true)
			{
				searchTags.Add(new Tag(Tags.BoldStartTag, rawText.IndexOf(Tags.BoldStartTag)));
				searchTags.Add(new Tag(Tags.BoldEndTag, rawText.IndexOf(Tags.BoldEndTag)));
				searchTags.Add(new Tag(Tags.ItalicStartTag, rawText.IndexOf(Tags.ItalicStartTag)));
				searchTags.Add(new Tag(Tags.ItalicEndTag, rawText.IndexOf(Tags.ItalicEndTag)));
				searchTags.Add(new Tag(Tags.UnderLineStartTag, rawText.IndexOf(Tags.UnderLineStartTag)));
				searchTags.Add(new Tag(Tags.UnderLineEndTag, rawText.IndexOf(Tags.UnderLineEndTag)));
			}

			// Tags that are not found, with an index of -1, are filtered out; the ordering puts
			// the nearest tag first.
			return searchTags.Where(oTag => 0 <= oTag.Index).OrderBy(oTag => oTag.Index);
		}

		/// <summary>
		/// 텍스트 형식을 추가합니다.
		/// </summary>
		/// <param name="firstTag">처음으로 찾은 태그</param>
		/// <param name="rawText">원본 텍스트</param>
		/// <param name="remainedText">남은 텍스트</param>
		private void AddTextFormat(Tag firstTag, string rawText, out string remainedText)
		{
			remainedText = rawText;
			int substrLength = 0;

			if (firstTag == null || string.IsNullOrEmpty(firstTag.Key))
			{
				substrLength = rawText.Length;
			}
			else if (0 < firstTag.Index)
			{
				substrLength = firstTag.Index;
			}
			else
			{
				return;
			}

			if (substrLength <= 0)
			{
				return;
			}

			string drawingText = rawText.Substring(0, substrLength);
			AddFormat(drawingText);

			remainedText = rawText.Substring(substrLength);
		}

		/// <summary>
		/// 서식을 목록에 추가합니다.
		/// </summary>
		/// <param name="drawingText">출력할 내용</param>
		private void AddFormat(string drawingText)
		{
			bool isBold = (0 < _boldStackCount ? true : false);
			bool isItalic = (0 < _italicStackCount ? true : false);
			bool isUnderLine = (0 < _underLineStackCount ? true : false);
			_textFormats.Add(new TextFormat(drawingText, isBold, isItalic, isUnderLine));
		}

		/// <summary>
		/// 태그를 분석합니다.
		/// </summary>
		/// <param name="firstTag">처음으로 찾은 태그</param>
		/// <param name="rawText">원본 텍스트</param>
		/// <param name="remainedText">남은 텍스트</param>
		private void AnalyzeTag(Tag firstTag, string rawText, out string remainedText)
		{
			remainedText = rawText;
			if (firstTag == null)
			{
				return;
			}

			switch (firstTag.Key)
			{
				case Tags.BoldStartTag:
					_boldStackCount++;
					break;
				case Tags.BoldEndTag:
					_boldStackCount--;
					if (_boldStackCount < 0)
					{
						_isBoldEndTagBeforeStartTag = true;
					}
					break;
				case Tags.ItalicStartTag:
					_italicStackCount++;
					break;
				case Tags.ItalicEndTag:
					_italicStackCount--;
					if (_italicStackCount < 0)
					{
						_isItalicEndTagBeforeStartTag = true;
					}
					break;
				case Tags.UnderLineStartTag:
					_underLineStackCount++;
					break;
				case Tags.UnderLineEndTag:
					_underLineStackCount--;
					if (_underLineStackCount < 0)
					{
						_isUnderLineEndTagBeforeStartTag = true;
					}
					break;
			}

			// The tag is assumed to be at index 0 here, because AddTextFormat has already cut off
			// any text in front of it.
			remainedText = rawText.Substring(firstTag.Key.Length);
		}
	}
}
