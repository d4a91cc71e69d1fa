// Stands in for the host CMS's back office: its texts and the labelled panel its settings screens use.
using System.Collections.Generic;
using System.Web.UI;

namespace umbraco {
    public static class ui {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string> {
            { "choose", "Choose" },
        };

        /// <summary>The back office's text for a key, or the key in brackets when it has none.</summary>
        public static string Text(string key) {
            string text;
            return texts.TryGetValue(key, out text) ? text : "[" + key + "]";
        }
    }
}

namespace umbraco.uicontrols {
    public class PropertyPanel : Control {
        public string Text { get; set; }

        protected override void Render(HtmlTextWriter writer) {
            writer.Write("<div><label>");
            writer.WriteEncodedText(Text);
            writer.Write("</label> ");
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }
}
