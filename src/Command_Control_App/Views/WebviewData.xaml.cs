/*
 * Shows one chart from a list of WebviewModel entries in a WebView, rendered by CanvasJS inside
 * generated HTML, and lets the user switch the chart, view a text summary or share the chart as a
 * PDF. The constructor stores its inputs, registers share as the webviewone action, fills the
 * impact picker and draws the first chart with init. Each picker change calls init again with a
 * mapped list position. The page's share button captures the chart with html2canvas and passes a
 * base64 PNG string to the registered action, which share turns into graph.pdf and hands to the
 * system share sheet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Web;
using CommandControl.Control;
using CommandControl.Models;
using CommandControl.Utility;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using static CommandControl.App;
using Application = Xamarin.Forms.Application;
using WebView = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WebView;

namespace CommandControl.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebviewData : ContentPage
    {
        /// <summary>
        /// Entries are chosen by position: init reads indexes 0 to 3 through the picker mapping,
        /// and onToggled reads index 4, so the list needs at least five entries for both features
        /// to work.
        /// </summary>
        List<WebviewModel> webviewModel = new List<WebviewModel>();
        /// <summary>
        /// data is shown in the page's scrolling marquee, time is the header drawn on the shared
        /// PDF and shown in lldate, and virtualdata becomes the page title and starts the summary
        /// heading.
        /// </summary>
        private string data, time, virtualdata;
        List<string> impactdata = new List<string>();
        /// <summary>
        /// w is the main page width minus 200, and width is its text form, used as the CSS height
        /// in pixels of the chart container.
        /// </summary>
        double w;
        string width = "";

        public WebviewData(List<WebviewModel> webviewModel, string data, string virtualdata, string time)
        {
            InitializeComponent();

            // Whatever string the page script hands to the control reaches share, so the script
            // must send a base64 image without its data-URL prefix.
            webviewone.RegisterAction(x =>
            {
                share(x);
            });
            this.webviewModel = webviewModel;
            this.data = data;
            this.time = time;
            this.virtualdata = virtualdata;
            lldate.Text = time;
            Title = virtualdata;
            // Both zoom settings apply only on Android, through the platform-specific WebView
            // configuration.
            WebView.EnableZoomControls(webviewone.On<Xamarin.Forms.PlatformConfiguration.Android>(), true);
            WebView.DisplayZoomControls(webviewone.On<Xamarin.Forms.PlatformConfiguration.Android>(), true);
            w = Application.Current.MainPage.Width;
            w -= 200;
            //converting into string
            width = Convert.ToString(w, CultureInfo.InvariantCulture);

            //picker data for impacts
            impactdata.Add("Volume Impact");
            impactdata.Add("AHT Impact");
            impactdata.Add("AUX Impact");
            impactdata.Add("Shrinkage Impact");
            
            // SelectedIndex is set before the handler is attached, so no change event fires here
            // and the first chart is drawn by the explicit init call that follows.
            pick.ItemsSource = impactdata;
            pick.SelectedIndex = 0;
            init(0, pick.SelectedItem.ToString());
            //changing view based by impact selection
            pick.SelectedIndexChanged += (sender, e) =>
            {
                // Picker index maps to list position as 0→0, 1→1, 2→3 and 3→2, so "AUX Impact"
                // charts entry 3 and "Shrinkage Impact" charts entry 2. The item text becomes the
                // chart title.
                if (pick.SelectedIndex == 0)
                {
                    init(0, pick.SelectedItem.ToString());
                }
                else if (pick.SelectedIndex == 1)
                {
                    init(1, pick.SelectedItem.ToString());
                }
                else if (pick.SelectedIndex == 2)
                {
                    init(3, pick.SelectedItem.ToString());
                }
                else if (pick.SelectedIndex == 3)
                {
                    init(2, pick.SelectedItem.ToString());
                }
            };
        }
        //popping up the view
        void Handle_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited, so the handler returns before the navigation finishes.
            Navigation.PopAsync();
        }
        // list view switching on toggle changed

        private void onToggled(object sender, ToggledEventArgs e)
        {
            try
            {
                // Labels come from entry 4's virtualgroup split on ':', and values from the second
                // '#' segment of its value split on '@', paired by the same index. For example,
                // "A:B:C:D:E:F:G:H:I" with "x#1@2@3@4@5@6@7@8@9" gives ll1 "A" and ll2 "1", and
                // ll3 "D" and ll4 "4". The nine pairs are laid out in the order 0,3 / 1,4 / 2,5 /
                // 7,6 / 8.
                if (sw.IsToggled)
                {
                    ll.Text = virtualdata + " Performance Summary " + time;
                    ll1.Text = webviewModel[4].virtualgroup.Split(':')[0];
                    ll2.Text = webviewModel[4].value.Split('#')[1].Split('@')[0];
                    ll3.Text = webviewModel[4].virtualgroup.Split(':')[3];
                    ll4.Text = webviewModel[4].value.Split('#')[1].Split('@')[3];

                    ll5.Text = webviewModel[4].virtualgroup.Split(':')[1];
                    ll6.Text = webviewModel[4].value.Split('#')[1].Split('@')[1];
                    ll7.Text = webviewModel[4].virtualgroup.Split(':')[4];
                    ll8.Text = webviewModel[4].value.Split('#')[1].Split('@')[4];

                    ll9.Text = webviewModel[4].virtualgroup.Split(':')[2];
                    ll10.Text = webviewModel[4].value.Split('#')[1].Split('@')[2];
                    ll11.Text = webviewModel[4].virtualgroup.Split(':')[5];
                    ll12.Text = webviewModel[4].value.Split('#')[1].Split('@')[5];

                    ll13.Text = webviewModel[4].virtualgroup.Split(':')[7];
                    ll14.Text = webviewModel[4].value.Split('#')[1].Split('@')[7];
                    ll15.Text = webviewModel[4].virtualgroup.Split(':')[6];
                    ll16.Text = webviewModel[4].value.Split('#')[1].Split('@')[6];

                    ll17.Text = webviewModel[4].virtualgroup.Split(':')[8];
                    ll18.Text = webviewModel[4].value.Split('#')[1].Split('@')[8];

                    // The summary frame and the chart WebView are shown one at a time, chosen by
                    // the switch state.
                    fr.IsVisible = true;
                    webviewone.IsVisible = false;
                }
                else
                {
                    fr.IsVisible = false;
                    webviewone.IsVisible = true;
                }

            }
            catch { }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Broadcasts "AllowLandscape" with this page as sender, so any subscriber can change
            // the allowed orientation while the page is visible.
            MessagingCenter.Send(this, "AllowLandscape");
        }

        private async void CaptureScreenshot(object sender, EventArgs e)
        {
        }

        //converting chart to pdf file and share to the user...
        private async void share(string value)
        {
            // A null or empty capture is ignored, and nothing is written or shared.
            if (!string.IsNullOrEmpty(value))
            {
                // The font name comes from the platform ISystemHelper implementation, so the PDF
                // header uses that device's default system font.
                ISystemHelper service = DependencyService.Get<ISystemHelper>();

                PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();
                PdfSharp.Pdf.PdfPage page = document.AddPage();
                page.Orientation = PdfSharp.PageOrientation.Landscape;
                PdfSharp.Drawing.XGraphics gfx = PdfSharp.Drawing.XGraphics.FromPdfPage(page);
                PdfSharp.Drawing.XFont font = new PdfSharp.Drawing.XFont(service.GetDefaultSystemFont(), 14, PdfSharp.Drawing.XFontStyleEx.Bold);

                byte[] imageAsBytes = Convert.FromBase64String(value);
                // time is centred in a band 40 points high that starts at (20,20). The chart image
                // is drawn at (40,70), below that band, at its own size without scaling.
                gfx.DrawString(time, font, PdfSharp.Drawing.XBrushes.Black, new PdfSharp.Drawing.XRect(20, 20, page.Width, 40), PdfSharp.Drawing.XStringFormats.Center);
                PdfSharp.Drawing.XImage image = PdfSharp.Drawing.XImage.FromStream(new MemoryStream(imageAsBytes));
                gfx.DrawImage(image, 40, 70);

                // The file name is fixed, so each share overwrites the previous graph.pdf in the
                // personal folder.
                string string_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "graph.pdf");
                document.Save(string_path);
                // The share sheet opens only when the saved file is found on disk.
                if (File.Exists(string_path))
                {

                    var shareRequest = new ShareFileRequest
                    {
                        Title = "graph",
                        File = new ShareFile(string_path),
                    };
                    await Share.RequestAsync(shareRequest);

                }
            }
        }

        /// <summary>
        /// Rebuilds the whole HTML page for webviewModel[position] and replaces the WebView source,
        /// so each picker change re-runs the chart animation.
        /// </summary>
        void init(int position, string graphtitle)
        {
            //view switching to chart format converting url to html

            var htmlSource = new HtmlWebViewSource();
            // The entry strings are JavaScript-encoded because they sit inside single-quoted
            // script literals, and data is HTML-encoded for the marquee. The script splits value
            // on '#' into segments shaped "label@a@b@c" and skips segments with an empty label.
            // Non-numeric fields become 0 via parseInt. For example, "Mon@10@20@95#" yields label
            // Mon with 10, 20 and 95, and the trailing empty segment is dropped. Field a feeds the
            // green line on the secondary percent axis (max 120), c feeds the red column named by
            // legend part 2, and b feeds the purple column named by legend part 1.
            htmlSource.Html = @"<!DOCTYPE HTML>
<html>
<head>
<meta charset='UTF-8'>
<script type='text/javascript' src='jquery.min.js'></script>
<script type='text/javascript' src='canvasjs.min.js'></script>
<script type='text/javascript' src='html2canvas.min.js'></script>
<script>
window.onload = function () {

var legendText = '" + HttpUtility.JavaScriptStringEncode(webviewModel[position].virtualgroup) + @"'
            var data = '" + HttpUtility.JavaScriptStringEncode(webviewModel[position].value) + @"';
            var dataPoints = [];
            var dataPoints1 = [];
            var dataPoints2 = [];
            var chart = new CanvasJS.Chart('chartContainer', {
                backgroundColor: '#ffffff',
                animationEnabled: true,
                //width: 300,
                //height: 200,
                theme: 'theme1',
                //interactivityEnabled: false,
                animationDuration: 2000,
                exportEnabled: false,
                //exporttoDataURL: true,
                exportFileName: 'chartContainer',  //Give any name accordingly
                toolTip: { content: '{label} : {y} ({name})' },
                title: { text: '" + HttpUtility.JavaScriptStringEncode(graphtitle) + @"',fontSize: 15 },
                axisX: {
                    interval: 1,
                    labelAngle: -75,
                    lineColor: 'blue',
                    labelFontColor: 'gray',
                    labelFontSize: 10,
                    labelFontFamily: 'RALMEFENForward-Regular.ttf',
                    gridDashType: 'Solid'
                },
                axisY: {
                    gridColor: 'blue',
                    labelFontSize: 10,
                    lineColor: 'blue',
                    labelFontFamily: 'RALMEFENForward-Regular.ttf',
                    labelFontColor: 'gray',
                    gridThickness: 0,
                    includeZero: false,
                    gridColor: 'blue',
                    gridDashType: 'none',
                },
                axisY2: {
                    //title: 'axisY2 Title',
                    //interlacedColor: '#F8F1E4'
                    maximum: 120,
                    lineColor: 'blue',
                    labelFontColor: 'gray',
                    labelFontSize: 10,
                    labelFontFamily: 'RALMEFENForward-Regular.ttf',
                    labelFormatter: function (e) { return e.value + '%' },
                },

                legend: {
                    horizontalAlign: 'center', // 'center' , 'right'
                    verticalAlign: 'bottom',  // 'top' , 'bottom'
                    fontSize: 12,
                    cursor: 'pointer',
                    itemclick: function (e) {
                        //console.log('legend click: ' + e.dataPointIndex);
                        //console.log(e);
                        if (typeof (e.dataSeries.visible) === 'undefined' || e.dataSeries.visible) {
                            e.dataSeries.visible = false;
                        } else {
                            e.dataSeries.visible = true;
                        }

                        e.chart.render();
                    }
                },
                options: {
                    // setting following option is mandatory
                    animation: {
                        onComplete: function () {
                            isChartRendered = true
                        }
                    }
                },
                data: [//0...SL%:ACTUAL:PLANNED
                    {
                        type: 'line',
                        color: '#00c48c',
                        showInLegend: true,
                        name: legendText.split(':')[0],
                        axisYType: 'secondary',
                        legendMarkerType: 'square',
                        //indexLabel: '{y}',
                        //indexLabelFontColor: 'blue',
                        //indexLabelFontSize: 12,
                        indexLabelPlacement: 'auto',
                        dataPoints2: []
                    },
                    {
                        type: 'column',
                        color: 'rgb(255, 51, 51)',
                        showInLegend: true,
                        name: legendText.split(':')[2],
                        //indexLabelFontColor: 'Red',
                        legendMarkerType: 'triangle',
                        //indexLabel: '{y}',
                        //indexLabelFontColor: 'Red',
                        //indexLabelFontSize: 12,
                        markerType: null,
                        indexLabelPlacement: 'auto',
                        dataPoints: []
                    },
                    {
                        type: 'column',
                        color: 'rgb(75, 2, 143)',
                        legendMarkerType: 'circle',
                        showInLegend: true,
                        name: legendText.split(':')[1],
                        //indexLabel: '{y}',
                        //indexLabelFontColor: 'Black',
                        //indexLabelFontSize: 54,
                        //indexLabelFontStyle: 'italic',
                        //indexLabelFontWeight: 'bold',
                        indexLabelPlacement: 'auto',
                        dataPoints1: []
                    }
                ]

            });

            var Lbl1 = data.split('#'); 
            for (var j = 0; j < Lbl1.length; j++) {
                if ((Lbl1[j].split('@')[0]) != '') {
                    var valx = (Lbl1[j].split('@')[0]);
                    var val = isNaN(parseInt(Lbl1[j].split('@')[1])) ? 0 : parseInt(Lbl1[j].split('@')[1]);
                    var val2 = isNaN(parseInt(Lbl1[j].split('@')[2])) ? 0 : parseInt(Lbl1[j].split('@')[2]);
                    var val3 = isNaN(parseInt(Lbl1[j].split('@')[3])) ? 0 : parseInt(Lbl1[j].split('@')[3]);
                    dataPoints.push({ label: valx, y: val });
                    dataPoints1.push({ label: valx, y: val2 });
                    dataPoints2.push({ label: valx, y: val3 });
                }
            }
            chart.options.data[0].dataPoints = dataPoints;
            chart.options.data[1].dataPoints = dataPoints2;
            chart.options.data[2].dataPoints = dataPoints1;
            chart.render();

}
</script>
        <script type='text/javascript'>
                function invokeCSCode() {
 var VolumeChart;
 html2canvas($('#chartContainer')[0], {
                onrendered: function (canvas) {
                    VolumeChart = canvas.toDataURL('image/png');
                    VolumeChart = VolumeChart.replace('data:image/png;base64,', '');
                invokeCSharpAction(VolumeChart);
                //alert(data);
        }
    });
}
</script>
</head>
    <style>
      marquee{
      font-size: 20px;
      font-weight: 800;
      color: #8ebf42;
      font-family: sans-serif;
      }
    </style>
  </head>
  <body>
    <marquee>" + WebUtility.HtmlEncode(data) + @"</marquee>
  </body>
     <br />
    <input type='image' onclick='invokeCSCode()' src='share.png' style='height:30px;width:30px;margin-top:6%;margin-right:24px;position:absolute;right:0;top:0;z-index:1'></input>
     <br/>
<body>
<div id='chartContainer' style='height: " + width + @"px; '></div>
</body>
 </html>";
            // The relative script and image sources in the HTML (the three .js files and
            // share.png) resolve against the base URL returned by the platform IBaseUrl service.
            htmlSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();
            webviewone.Source = htmlSource;
            webviewone.Uri = htmlSource.Html;
        }
    }
}
