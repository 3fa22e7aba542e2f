/*
 * Drives the chart page for the first dashboard tile and checks what it renders. Each picker
 * choice puts one row of the Billing group's server data into the chart HTML. The summary switch
 * swaps the web view for a frame of nine captioned figures. Sharing a picture writes a PDF that
 * holds the page's time and that picture. Each test calls OpenChart first, which starts the
 * screen, logs alice in and taps tile one.
 */
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Stubs.Host;
using Xamarin.Forms;
using Xunit;

namespace CommandControl.Tests
{
    public class ChartTests : AppTest
    {
        void OpenChart()
        {
            Start();
            LogIn("alice", "alice123");
            Run("tap one");
        }

        /// <summary>
        /// Picker order and data row order differ at the last two entries: choice 2 reads row 3 and
        /// choice 3 reads row 2, so each case pairs the picker index with the row whose value,
        /// legend and title the chart should show.
        /// </summary>
        [Theory]
        [InlineData(0, 0, "Volume Impact")]
        [InlineData(1, 1, "AHT Impact")]
        [InlineData(2, 3, "AUX Impact")]
        [InlineData(3, 2, "Shrinkage Impact")]
        public void PickerPutsItsSeriesIntoTheChart(int choice, int row, string title)
        {
            OpenChart();

            Run("pick pick " + choice);
            Assert.Contains("var data = '" + Row("Billing", row) + "'", ChartHtml());
            Assert.Contains("var legendText = '" + Row("Billing", row, "virtualgroup") + "'", ChartHtml());
            Assert.Contains("title: { text: '" + title + "'", ChartHtml());
        }

        [Fact]
        public void SummarySwitchShowsNineFiguresInsteadOfChart()
        {
            OpenChart();
            // Row 4 holds the summary: its captions are ':'-separated, and its figures are the
            // '@'-separated part after the first '#', so a value "x#a@b" gives figures a and b.
            string[] captions = Row("Billing", 4, "virtualgroup").Split(':');
            string[] values = Row("Billing", 4).Split('#')[1].Split('@');

            Run("tap sw");
            Assert.False(Get<WebView>("webviewone").IsVisible);
            Assert.True(Get<Frame>("fr").IsVisible);
            Assert.StartsWith("Billing Performance Summary ", Get<Label>("ll").Text);
            // Labels are filled in a different order from the data: label pair i (ll(2i+1)
            // caption, ll(2i+2) figure) holds data index order[i], so pair 1 (ll3, ll4) shows item
            // 3.
            int[] order = { 0, 3, 1, 4, 2, 5, 7, 6, 8 };
            for (int i = 0; i < order.Length; i++)
            {
                Assert.Equal(captions[order[i]], Get<Label>("ll" + (2 * i + 1)).Text);
                Assert.Equal(values[order[i]], Get<Label>("ll" + (2 * i + 2)).Text);
            }
            Run("tap sw");
            Assert.True(Get<WebView>("webviewone").IsVisible);
            Assert.False(Get<Frame>("fr").IsVisible);
        }

        [Fact]
        public void ShareMakesPdfOfTimeAndPicture()
        {
            OpenChart();

            Run("share " + Path.Combine(Platform.WebFolder, "share.png"));
            // The share sheet prints one line per request; Single fails unless exactly one graph
            // line was printed, and the rest of that line is the PDF's path.
            string shared = Output.Split('\n').Single(line => line.StartsWith("[share sheet] graph: ")).Substring("[share sheet] graph: ".Length);
            Assert.EndsWith("graph.pdf", shared);
            PdfPage page = PdfReader.Open(shared, PdfDocumentOpenMode.Import).Pages[0];
            var operators = ContentReader.ReadContent(page).OfType<COperator>().ToList();
            // The page must show exactly one text string (Tj); only its length is compared with
            // the date label, and a Do operator must draw the picture.
            var text = (CString)operators.Single(op => op.OpCode.OpCodeName == OpCodeName.Tj).Operands[0];
            Assert.Equal(Get<Label>("lldate").Text.Length, text.Value.Length);
            Assert.Contains(operators, op => op.OpCode.OpCodeName == OpCodeName.Do);
        }
    }
}
