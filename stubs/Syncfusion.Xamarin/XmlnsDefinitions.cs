// Stands in for the Syncfusion assemblies the XAML names (Syncfusion.SfListView.XForms, Syncfusion.Buttons.XForms,
// Syncfusion.SfTabView.XForms, Syncfusion.SfGauge.XForms): their xmlns strings resolve to this one assembly.
using Xamarin.Forms;

[assembly: XmlnsDefinition("clr-namespace:Syncfusion.ListView.XForms;assembly=Syncfusion.SfListView.XForms", "Syncfusion.ListView.XForms")]
[assembly: XmlnsDefinition("clr-namespace:Syncfusion.XForms.Buttons;assembly=Syncfusion.Buttons.XForms", "Syncfusion.XForms.Buttons")]
[assembly: XmlnsDefinition("clr-namespace:Syncfusion.XForms.TabView;assembly=Syncfusion.SfTabView.XForms", "Syncfusion.XForms.TabView")]
[assembly: XmlnsDefinition("clr-namespace:Syncfusion.SfGauge.XForms;assembly=Syncfusion.SfGauge.XForms", "Syncfusion.SfGauge.XForms")]
