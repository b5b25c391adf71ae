/*
 * Applies the OverlayRed.ps shader through EffectBase and feeds it one color constant, OnColor,
 * which is mapped to pixel shader constant register 0. The base class loads the shader first, and
 * only then is the color set and pushed explicitly. The explicit push is needed because an
 * assigned value equal to the default raises no change callback.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TELRIVIA.MLV5.Effects
{   
    /// <summary>
    ///  Overlay Red Effect (Shader) 
    /// </summary>
    public class OverlayRedEffect : EffectBase
    {
        public static readonly DependencyProperty OnColorProperty
            = DependencyProperty.Register("OnColor"
                                        , typeof(Color)
                                        , typeof(OverlayRedEffect)
                                        , new UIPropertyMetadata(Color.FromArgb(255, 255, 165, 0)
                                                                , ShaderEffect.PixelShaderConstantCallback(0)));
        public Color OnColor
        {
            get { return (Color)GetValue(OnColorProperty); }
            set { SetValue(OnColorProperty, value); }
        }

        public OverlayRedEffect(Color oOnColor)
            : base("Effects/ps/OverlayRed.ps")
        {
            OnColor = oOnColor;
            // Update Shader(OnColor)
            this.UpdateShaderValue(OnColorProperty);
        }
    }
}
