// Stand-in for Mono.Xml (SecurityParser): reads an XML string into a System.Security.SecurityElement tree.
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

namespace Mono.Xml {
	public class SecurityParser {
		SecurityElement root;

		public void LoadXml(string xml) {
			root = null;
			Stack<SecurityElement> open = new Stack<SecurityElement>();
			using(XmlReader r = XmlReader.Create(new StringReader(xml.TrimStart('\uFEFF')))) {
				while(r.Read()) {
					if(r.NodeType == XmlNodeType.Element) {
						SecurityElement e = new SecurityElement(r.Name);
						bool empty = r.IsEmptyElement;
						while(r.MoveToNextAttribute()) {
							e.AddAttribute(r.Name, SecurityElement.Escape(r.Value));
						}
						if(open.Count > 0) {
							open.Peek().AddChild(e);
						} else {
							root = e;
						}
						if(!empty) {
							open.Push(e);
						}
					} else if(r.NodeType == XmlNodeType.EndElement) {
						open.Pop();
					} else if(r.NodeType == XmlNodeType.Text || r.NodeType == XmlNodeType.CDATA) {
						open.Peek().Text = SecurityElement.Escape(r.Value);
					}
				}
			}
		}

		public SecurityElement ToXml() {
			return root;
		}
	}
}
