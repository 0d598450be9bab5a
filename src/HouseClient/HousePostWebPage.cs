/*
 * Holds the first form of an HTML page and edits its parsed nodes in place, setting value, checked
 * and selected attributes or adding hidden inputs. Fields then reads the form back as a browser
 * would submit it, and HousePostHelper.PostForm sends that list. Because of this, an edit counts
 * only through an attribute that Fields looks at.
 */
using HtmlAgilityPack;
using Openlab.Utils.Html;
using System.Collections.Generic;

namespace HouseClient
{
	public class HousePostWebPage
	{
		public HtmlElement Form;

		public static HousePostWebPage Create(string html)
		{
			HousePostWebPage page = new HousePostWebPage();
			// The HTML must hold a form; any later forms are ignored.
			page.Form = Openlab.Utils.Html.HtmlDocument.Create(html).GetElementsByTagName("form")[0];
			return page;
		}

		// The form's fields in document order, as a browser sends them.
		public List<KeyValuePair<string, string>> Fields
		{
			get
			{
				List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
				foreach (HtmlNode node in Form.Node.Descendants())
				{
					string name = node.GetAttributeValue("name", string.Empty);
					string type = node.GetAttributeValue("type", "text").ToLower();
					if (name == string.Empty)
					{
						continue;
					}
					// Type defaults to text and is compared in lower case. A radio or checkbox
					// counts only when it has a checked attribute, whatever its value.
					if (node.Name == "input" && type != "submit" && type != "button" && type != "file" && (type != "radio" && type != "checkbox" || node.Attributes.Contains("checked")))
					{
						fields.Add(new KeyValuePair<string, string>(name, node.GetAttributeValue("value", string.Empty)));
					}
					else if (node.Name == "select")
					{
						// With no selected option the first one is sent, using its value attribute
						// or else its text. A select without options sends nothing.
						HtmlNode selected = node.SelectSingleNode(".//option[@selected]") ?? node.SelectSingleNode(".//option");
						if (selected != null)
						{
							fields.Add(new KeyValuePair<string, string>(name, selected.GetAttributeValue("value", selected.InnerText)));
						}
					}
					else if (node.Name == "textarea")
					{
						fields.Add(new KeyValuePair<string, string>(name, HtmlEntity.DeEntitize(node.InnerText)));
					}
				}
				return fields;
			}
		}

		public void SetFieldValue(HtmlElement field, string value)
		{
			// Fields reads this attribute only for inputs, so it has no effect on a select or
			// textarea.
			field.Node.SetAttributeValue("value", value);
		}

		public void SetValue(string name, string value)
		{
			List<HtmlElement> fields = Group(name);
			if (fields.Count == 0)
			{
				// Group looks only at inputs. When none has the name, a hidden input is appended
				// at the end of the form, and later calls with that name update it.
				fields.Add(new HtmlElement(Form.Node.AppendChild(HtmlNode.CreateNode("<input type=\"hidden\">"))));
				fields[0].Node.SetAttributeValue("name", name);
			}
			SetFieldValue(fields[0], value);
		}

		public void SelectRadioByNextText(HtmlElement radio, string text, int defaultIndex)
		{
			List<HtmlElement> radios = Group(radio.GetAttributeString("name", string.Empty));
			// A defaultIndex outside the group throws; the chosen radio ends up as the only
			// checked one.
			HtmlElement chosen = radios.Find(item => NextText(item) == text) ?? radios[defaultIndex];
			foreach (HtmlElement item in radios)
			{
				item.Node.Attributes.Remove("checked");
			}
			chosen.Node.SetAttributeValue("checked", "checked");
		}

		public void SetSelectByText(HtmlElement select, string text, int defaultIndex)
		{
			List<HtmlElement> options = select.GetElementsByTagName("option");
			HtmlElement chosen = options.Find(item => item.Text.Trim() == text);
			// With no match and a defaultIndex below zero, the select is left as it was.
			if (chosen == null && defaultIndex >= 0)
			{
				chosen = options[defaultIndex];
			}
			if (chosen != null)
			{
				foreach (HtmlElement item in options)
				{
					item.Node.Attributes.Remove("selected");
				}
				chosen.Node.SetAttributeValue("selected", "selected");
			}
		}

		public void SelectedCheckboxByNextText(HtmlElement checkbox, string texts)
		{
			foreach (HtmlElement item in Group(checkbox.GetAttributeString("name", string.Empty)))
			{
				// This is a substring test: texts X,Z checks the boxes labelled X and Z. Boxes
				// that are not named stay as they were.
				if (texts != null && texts.Contains(NextText(item)))
				{
					item.Node.SetAttributeValue("checked", "checked");
				}
			}
		}

		// The form's inputs of that name.
		private List<HtmlElement> Group(string name)
		{
			return Form.GetElementsByTagName("input").FindAll(item => item.GetAttributeString("name", string.Empty) == name);
		}

		private static string NextText(HtmlElement element)
		{
			return element.Node.NextSibling == null ? string.Empty : element.Node.NextSibling.InnerText.Trim();
		}
	}
}
