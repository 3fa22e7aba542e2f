/*
 * Builds the intraday page in code. The header holds a picker laid over a spin icon, a Summary
 * switch and a date label. Below it are the chart web view and a hidden frame with a title label
 * and eighteen summary cells.
 */
using CommandControl.Control;
using Xamarin.Forms;

namespace CommandControl.Views
{
    public partial class WebviewData : ContentPage
    {
        private Image pickerIcon;
        private Picker pick;
        private StackLayout stack;
        private Switch sw;
        private Label lldate;
        private CustomWebview webviewone;
        private Frame fr;
        private Label ll;
        private Label ll1;
        private Label ll2;
        private Label ll3;
        private Label ll4;
        private Label ll5;
        private Label ll6;
        private Label ll7;
        private Label ll8;
        private Label ll9;
        private Label ll10;
        private Label ll11;
        private Label ll12;
        private Label ll13;
        private Label ll14;
        private Label ll15;
        private Label ll16;
        private Label ll17;
        private Label ll18;

        /// <summary>
        /// Summary cells use grid rows 0 to 2 and 4 to 5, leaving row 3 empty as a gap, and column
        /// 2 is a narrow spacer.
        /// </summary>
        private void InitializeComponent()
        {
            string Font(string key) => (string)Application.Current.Resources[key];
            double mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            Color darkPurple = Color.FromRgb(79, 0, 140);
            Color red = Color.FromRgb(255, 55, 94);
            Color lightPink = Color.FromRgb(255, 200, 255);

            BackgroundColor = Color.FromRgb(242, 242, 255);

            var rootLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            // Header bar
            var headerGrid = new Grid();
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var intraDayLabel = new Label
            {
                Text = "Intra Day",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontFamily = Font("NormalFont")
            };
            Grid.SetColumn(intraDayLabel, 1);
            headerGrid.Children.Add(intraDayLabel);

            var pickerLayout = new RelativeLayout();
            Grid.SetColumn(pickerLayout, 2);

            pickerIcon = new Image
            {
                Source = "iconspin",
                HorizontalOptions = LayoutOptions.End
            };
            RelativeLayout.SetWidthConstraint(pickerIcon, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(pickerIcon, Constraint.RelativeToParent(parent => parent.Height));
            ((Layout<View>)pickerLayout).Children.Add(pickerIcon);

            pick = new Picker
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Picker)),
                FontFamily = Font("NormalFont")
            };
            RelativeLayout.SetWidthConstraint(pick, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(pick, Constraint.RelativeToParent(parent => parent.Height));
            ((Layout<View>)pickerLayout).Children.Add(pick);

            headerGrid.Children.Add(pickerLayout);

            stack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetColumn(stack, 3);
            sw = new Switch();
            sw.Toggled += onToggled;
            stack.Children.Add(sw);
            stack.Children.Add(new Label
            {
                Text = "Summary",
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = Font("NormalFont")
            });
            headerGrid.Children.Add(stack);

            lldate = new Label
            {
                HeightRequest = 30,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromRgb(0, 196, 140),
                FontFamily = Font("NormalFont")
            };
            Grid.SetColumn(lldate, 4);
            headerGrid.Children.Add(lldate);

            rootLayout.Children.Add(headerGrid);

            // Chart and summary panel
            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            webviewone = new CustomWebview
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            contentLayout.Children.Add(webviewone);

            fr = new Frame
            {
                IsVisible = false,
                Margin = new Thickness(20),
                Padding = new Thickness(0),
                BorderColor = Color.FromRgb(82, 1, 132),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var summaryLayout = new StackLayout { Spacing = 0 };

            ll = new Label
            {
                HeightRequest = 30,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                BackgroundColor = Color.FromRgb(82, 1, 132),
                FontFamily = Font("NormalFont")
            };
            summaryLayout.Children.Add(ll);
            summaryLayout.Children.Add(new Label { HeightRequest = 20 });

            var summaryFrame = new Frame
            {
                Padding = new Thickness(0),
                BorderColor = Color.Purple,
                HasShadow = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var summaryGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            summaryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            ll1 = CaptionCell(summaryGrid, 0, 0, darkPurple, Color.White);
            ll2 = ValueCell(summaryGrid, 0, 1, darkPurple);
            ll3 = CaptionCell(summaryGrid, 0, 3, darkPurple, Color.White);
            ll4 = ValueCell(summaryGrid, 0, 4, darkPurple);
            ll5 = CaptionCell(summaryGrid, 1, 0, red, Color.White);
            ll6 = ValueCell(summaryGrid, 1, 1, red);
            ll7 = CaptionCell(summaryGrid, 1, 3, red, Color.White);
            ll8 = ValueCell(summaryGrid, 1, 4, red);
            ll9 = CaptionCell(summaryGrid, 2, 0, lightPink, Color.Black);
            ll10 = ValueCell(summaryGrid, 2, 1, darkPurple);
            ll11 = CaptionCell(summaryGrid, 4, 0, darkPurple, Color.White);
            ll12 = ValueCell(summaryGrid, 4, 1, darkPurple);
            ll13 = CaptionCell(summaryGrid, 4, 3, darkPurple, Color.White);
            ll14 = ValueCell(summaryGrid, 4, 4, darkPurple);
            ll15 = CaptionCell(summaryGrid, 5, 0, red, Color.White);
            ll16 = ValueCell(summaryGrid, 5, 1, red);
            ll17 = CaptionCell(summaryGrid, 5, 3, red, Color.White);
            ll18 = ValueCell(summaryGrid, 5, 4, red);

            summaryFrame.Content = summaryGrid;
            summaryLayout.Children.Add(summaryFrame);
            fr.Content = summaryLayout;
            contentLayout.Children.Add(fr);

            rootLayout.Children.Add(contentLayout);
            Content = rootLayout;

            Frame CellFrame(Grid grid, int row, int column)
            {
                var frame = new Frame
                {
                    Padding = new Thickness(0),
                    BorderColor = Color.Purple,
                    HasShadow = false
                };
                Grid.SetRow(frame, row);
                Grid.SetColumn(frame, column);
                return frame;
            }

            Label CaptionCell(Grid grid, int row, int column, Color background, Color textColor)
            {
                Frame frame = CellFrame(grid, row, column);
                frame.BackgroundColor = background;
                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = textColor,
                    FontSize = mediumSize,
                    Padding = new Thickness(5, 0),
                    FontFamily = Font("NormalFont")
                };
                frame.Content = label;
                grid.Children.Add(frame);
                return label;
            }

            Label ValueCell(Grid grid, int row, int column, Color textColor)
            {
                Frame frame = CellFrame(grid, row, column);
                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = textColor,
                    FontSize = mediumSize,
                    FontFamily = Font("BoldFont"),
                    FontAttributes = FontAttributes.Bold
                };
                frame.Content = label;
                grid.Children.Add(frame);
                return label;
            }
        }
    }
}
