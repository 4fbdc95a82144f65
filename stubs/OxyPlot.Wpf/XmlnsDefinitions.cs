// Stand-in for OxyPlot.Wpf, which no NuGet registry here serves: maps OxyPlot's XAML namespace,
// used by the charts window (frmcharts.xaml), to the stand-in controls.

using System.Windows.Markup;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]
[assembly: XmlnsPrefix("http://oxyplot.org/wpf", "oxy")]
