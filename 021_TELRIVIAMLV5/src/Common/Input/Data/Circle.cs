/*
 * Represents a circle-shaped figure: all settings come from FigureBase, and the constructor only
 * stores the Circle input-object type.
 */
using System;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common; 
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Input.Data
{
	[Serializable()]
	public class Circle : FigureBase
	{
		/// <summary>
		/// 丸囲みのオブジェクトを作成する時にオブジェクトの型を指定したい場合に使用します。
		/// </summary>
		public Circle()
		{
			this.m_eInputObjectType = EnumInputObjectType.Circle;
		}
    }
}
