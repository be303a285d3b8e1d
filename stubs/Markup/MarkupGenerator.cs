// Stand-in for the phone SDK's markup compile: for each .xaml with x:Class, makes the partial class
// with a field per x:Name element and InitializeComponent, which loads the view and sets the fields.
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;

namespace Markup
{
    [Generator]
    public class MarkupGenerator : IIncrementalGenerator
    {
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        public void Initialize(IncrementalGeneratorInitializationContext context)
        {
            IncrementalValuesProvider<AdditionalText> views = context.AdditionalTextsProvider.Where(file => file.Path.EndsWith(".xaml"));
            context.RegisterSourceOutput(views.Combine(context.CompilationProvider.Select((compilation, _) => compilation.AssemblyName)),
                (output, view) =>
                {
                    XElement root = XElement.Parse(view.Left.GetText().ToString());
                    string type = (string)root.Attribute(X + "Class");
                    if (type == null)
                        return;
                    // Only the file name goes into the generated resource path, so a view in a
                    // subfolder is loaded as /Assembly;component/File.xaml, whereas the SDK's
                    // generated code keeps the folder, as in /Assembly;component/Views/File.xaml.
                    string file = Path.GetFileName(view.Left.Path);
                    int dot = type.LastIndexOf('.');
                    StringBuilder fields = new StringBuilder(), finds = new StringBuilder();
                    foreach (XElement named in root.Descendants().Where(element => element.Attribute(X + "Name") != null))
                    {
                        string name = (string)named.Attribute(X + "Name");
                        string space = named.Name.NamespaceName;
                        string full = "global::" + (space == Presentation ? "System.Windows.Controls" : space.Substring("clr-namespace:".Length).Split(';')[0])
                            + "." + named.Name.LocalName;
                        fields.Append("        internal " + full + " " + name + ";\n");
                        finds.Append("            this." + name + " = (" + full + ")this.FindName(\"" + name + "\");\n");
                    }
                    output.AddSource(file + ".g.cs", "namespace " + type.Substring(0, dot) + "\n{\n    partial class " + type.Substring(dot + 1) + "\n    {\n"
                        + fields + "        private bool _contentLoaded;\n\n        public void InitializeComponent()\n        {\n"
                        + "            if (_contentLoaded)\n                return;\n            _contentLoaded = true;\n"
                        + "            global::System.Windows.Application.LoadComponent(this, new global::System.Uri(\"/" + view.Right + ";component/" + file
                        + "\", global::System.UriKind.Relative));\n" + finds + "        }\n    }\n}\n");
                });
        }
    }
}
