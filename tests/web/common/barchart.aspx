<%@ Page Language="C#" %>
<script runat="server">
// The tests' page for the bar chart: a BarChart control with two bars, added as a usage page adds it.
void Page_Load(object sender, EventArgs e)
{
	Minonex.CP.Lib.Controls.BarChart chart = new Minonex.CP.Lib.Controls.BarChart();
	chart.Add("Jan", 12);
	chart.Add("Feb", 57);
	form1.Controls.Add(chart);
}
</script>
<html><body><form id="form1" runat="server"></form></body></html>
