// Replacement of the maker's Openlab.Utils library: only the members HouseClient calls. HtmlAgilityPack parses the HTML.
using System;
using System.Collections.Generic;
using HtmlAgilityPack;

namespace Openlab.Utils
{
	public static class CrawlHelper
	{
		public static bool TrySubString(string source, string start, string end, ref string value)
		{
			int begin = source.IndexOf(start, StringComparison.Ordinal);
			if (begin < 0)
			{
				return false;
			}
			begin += start.Length;
			int stop = source.IndexOf(end, begin, StringComparison.Ordinal);
			if (stop < 0)
			{
				return false;
			}
			value = source.Substring(begin, stop - begin);
			return true;
		}

		public static string SubString(string text, int length)
		{
			return text != null && text.Length > length ? text.Substring(0, length) : text;
		}
	}

	public static class LogManager
	{
		public static void Error(string message)
		{
			Console.Error.WriteLine(message);
		}
	}
}

namespace Openlab.Utils.Html
{
	public class HtmlElement
	{
		public HtmlNode Node;

		public HtmlElement(HtmlNode node)
		{
			Node = node;
		}

		public string Text
		{
			get { return Node.InnerText; }
		}

		public string CssClass
		{
			get { return GetAttributeString("class", string.Empty); }
		}

		public List<HtmlElement> GetElementsByTagName(string tag)
		{
			List<HtmlElement> elements = new List<HtmlElement>();
			foreach (HtmlNode node in Node.Descendants(tag))
			{
				elements.Add(new HtmlElement(node));
			}
			return elements;
		}

		public string GetAttributeString(string name, string defaultValue)
		{
			return Node.GetAttributeValue(name, defaultValue);
		}
	}

	public class HtmlDocument : HtmlElement
	{
		private HtmlDocument(HtmlNode node) : base(node)
		{
		}

		public static HtmlDocument Create(string html)
		{
			HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
			document.LoadHtml(html);
			return new HtmlDocument(document.DocumentNode);
		}
	}
}
