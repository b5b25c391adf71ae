/*
 * Wraps a compiled WPF pixel shader as a ShaderEffect. The constructor turns a shader file name
 * into a resource Uri through LibResource and loads it as the effect's PixelShader. It then pushes
 * the Input brush, which is bound to sampler register 0, to the shader. Subclasses pass their own
 * shader file name and may add constants.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TELRIVIA.MLV5.Effects
{
    /// <summary>
    ///  Base Effect(Shader)
    /// </summary>
    public class EffectBase : ShaderEffect
    {
        public static readonly DependencyProperty InputProperty  
            = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(EffectBase), 0);

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public EffectBase(string sPsFileName)
        {
            try
            {
                // Specify pixel shader
                PixelShader oPixelShader = new PixelShader();
                Uri oResource = LibResource.GetUri(sPsFileName);
                oPixelShader.UriSource = oResource;
                PixelShader = oPixelShader;

                this.UpdateShaderValue(InputProperty);
            }
            catch (Exception oError)
            {
                oError.ToString();
            }
        }
    }
}
