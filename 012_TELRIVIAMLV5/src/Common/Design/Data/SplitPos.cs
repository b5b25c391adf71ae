using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{

	/// <summary>
	/// Split position 정보를 가지고 있는 클래스
	/// </summary>
	[Serializable]
	public class SplitPos : MLDataBase
	{
		private int m_nX;
		private int m_nY;

		#region " Property "

		/// <summary>
		/// x 좌표
		/// </summary>
		public int X
		{
			get 
			{
				return m_nX;			
			}
			set
			{
				// The equality check means bound views get a notification only for a real change,
				// so setting the same value twice raises nothing.
				if (value != m_nX)
				{
					m_nX = value;					
					this.NotifyPropertyChanged("X");					
				}
			}
		}

		/// <summary>
		/// y 좌표
		/// </summary>
		public int Y
		{
			get 
			{
				return m_nY;			
			}
			set
			{
				if (value != m_nY)
				{
					m_nY = value;					
					this.NotifyPropertyChanged("Y");					
				}
			}
		}
		#endregion
		/// <summary>
		/// Copies straight into the fields, so building the copy raises no property-change
		/// notifications.
		/// </summary>
		public override object Clone()
		{
			SplitPos cPos = new SplitPos();
			cPos.m_nX = this.X;
			cPos.m_nY = this.Y;
			return cPos;
		}
	}
}
