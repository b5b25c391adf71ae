/*
 * Pixel-shader effects, each created by handing a shader file path to EffectBase.
 * TwoToneColorEffect also sends two colors to the shader through constant registers 0 and 1.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TELRIVIA.MLV5.Effects
{
	public class TwoToneColorEffect : EffectBase
	{
		/// <summary>
		/// OnColor defaults to opaque black and feeds register c0 whenever it changes.
		/// </summary>
		public static readonly DependencyProperty OnColorProperty = DependencyProperty.Register("OnColor", typeof(Color), typeof(TwoToneColorEffect), new UIPropertyMetadata(Color.FromArgb(255, 0, 0, 0), PixelShaderConstantCallback(0)));

		/// <summary>
		/// OffColor defaults to fully transparent white and feeds register c1.
		/// </summary>
		public static readonly DependencyProperty OffColorProperty = DependencyProperty.Register("OffColor", typeof(Color), typeof(TwoToneColorEffect), new UIPropertyMetadata(Color.FromArgb(0, 255, 255, 255), PixelShaderConstantCallback(1)));

		public Color OnColor
		{
			get
			{
				return (Color)GetValue(OnColorProperty);
			}
			set
			{
				SetValue(OnColorProperty, value);
			}
		}

		public Color OffColor
		{
			get
			{
				return (Color)GetValue(OffColorProperty);
			}
			set
			{
				SetValue(OffColorProperty, value);
			}
		}

		public TwoToneColorEffect(Color oOnColor, Color oOffColor)
			: base("Effects/ps/TwoToneColor.ps")
		{
			OnColor = oOnColor;
			OffColor = oOffColor;
			// Change callbacks do not fire when a value equals the default. These explicit calls
			// make sure both registers are loaded even then, such as for a black OnColor.
			UpdateShaderValue(OnColorProperty);
			UpdateShaderValue(OffColorProperty);
		}
	}

	public class InvertBlackWhiteEffect : EffectBase
	{
		public InvertBlackWhiteEffect() : base("Effects/ps/InvertBlackWhite.ps")
		{
		}
	}

	public class InvertWithoutRedEffect : EffectBase
	{
		public InvertWithoutRedEffect() : base("Effects/ps/InvertWithoutRed.ps")
		{
		}
	}

	public class SimpleBlackEffect : EffectBase
	{
		public SimpleBlackEffect() : base("Effects/ps/SimpleBlack.ps")
		{
		}
	}

	public class SimpleBlackWhiteEffect : EffectBase
	{
		public SimpleBlackWhiteEffect() : base("Effects/ps/SimpleBlackWhite.ps")
		{
		}
	}

	public class GrayscaleEffect : EffectBase
	{
		public GrayscaleEffect() : base("Effects/ps/Grayscale.ps")
		{
		}
	}
}
