/*
 * Checks Fields against browser submit rules, then checks that the choose-by-text helpers and
 * SetValue change what Fields returns.
 */
using HouseClient;
using Openlab.Utils.Html;
using System.Collections.Generic;
using Xunit;

public class HousePostWebPageTests
{
	private static string Fields(HousePostWebPage page)
	{
		return string.Join(" ", page.Fields.ConvertAll(field => field.Key + "=" + field.Value));
	}

	[Fact]
	public void FormSendsWhatABrowserSendsAndChoosesByText()
	{
		HousePostWebPage page = HousePostWebPage.Create("<p>x</p><form><input name=\"t\" value=\"1\"><input type=\"submit\" name=\"go\" value=\"Go\">"
			+ "<input type=\"radio\" name=\"r\" value=\"a\">A <input type=\"radio\" name=\"r\" value=\"b\" checked>B"
			+ "<input type=\"checkbox\" name=\"c\" value=\"x\">X <input type=\"checkbox\" name=\"c\" value=\"y\">Y <input type=\"checkbox\" name=\"c\" value=\"z\">Z"
			+ "<select name=\"s\"><option>one</option><option selected>two</option><option>three</option></select>"
			+ "<select name=\"u\"><option value=\"1\">first</option><option value=\"2\">second</option></select><textarea name=\"x\">a &amp; b</textarea></form>");
		// The submit button and the unchecked boxes are left out. u sends its first option's
		// value, and x is de-entitized.
		Assert.Equal("t=1 r=b s=two u=1 x=a & b", Fields(page));
		// The inputs are t, go, the two radios and then the three checkboxes, so [2] is radio A
		// and [4] is checkbox X.
		List<HtmlElement> inputs = page.Form.GetElementsByTagName("input");
		List<HtmlElement> selects = page.Form.GetElementsByTagName("select");
		// With no match and -1, s stays at two; with 1, u falls back to its second option.
		page.SetSelectByText(selects[0], "none", -1);
		page.SetSelectByText(selects[1], "none", 1);
		page.SelectRadioByNextText(inputs[2], "A", 1);
		page.SelectedCheckboxByNextText(inputs[4], "X,Z");
		page.SetValue("pic0", "f1");
		Assert.Equal("t=1 r=a c=x c=z s=two u=2 x=a & b pic0=f1", Fields(page));
		page.SetSelectByText(selects[0], "three", 0);
		// With no match, the radio falls back to index 1, which is B. pic0 is updated, not added
		// again.
		page.SelectRadioByNextText(inputs[2], "none", 1);
		page.SetValue("pic0", "f2");
		Assert.Equal("t=1 r=b c=x c=z s=three u=2 x=a & b pic0=f2", Fields(page));
	}
}
