// Stand-in for the Xceed Extended WPF Toolkit (Xceed.Wpf.Toolkit), which no NuGet registry here serves:
// maps the toolkit's XAML namespace, used by the results option panels, to the stand-in controls.

using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]
