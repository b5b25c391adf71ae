/*
 * Applies the Red.ps pixel shader through EffectBase, using only the Input sampler and no
 * constants.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace TELRIVIA.MLV5.Effects
{
    /// <summary>
    ///  Red Effect (Shader) 
    /// </summary>
    public class RedEffect : EffectBase
    {
        public RedEffect()
            : base("Effects/ps/Red.ps")
        {
        }
    }
}
