/*
 * Lights a 3D scene with four grey-white directional lights of decreasing strength from different
 * directions, plus a dim ambient light, grouped as this visual's content.
 */
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Diamond.Common.Models
{
    public class DefaultLights : ModelVisual3D
    {
        private readonly Model3DGroup lightGroup = new Model3DGroup();

        public DefaultLights()
        {
			//bright directional light	
			lightGroup.Children.Add(new DirectionalLight(Color.FromRgb(180, 180, 180), new Vector3D(-1, -1, -1)));
			// The weaker lights come from other directions, so faces turned away from the first
			// light still get some light.
			lightGroup.Children.Add(new DirectionalLight(Color.FromRgb(120, 120, 120), new Vector3D(1, -1, -0.1)));
			lightGroup.Children.Add(new DirectionalLight(Color.FromRgb(60, 60, 60), new Vector3D(0.1, 1, -1)));
			lightGroup.Children.Add(new DirectionalLight(Color.FromRgb(50, 50, 50), new Vector3D(0.1, 0.1, 1)));
			lightGroup.Children.Add(new AmbientLight(Color.FromRgb(30, 30, 30)));

			Content = lightGroup;
        }
    }
}
