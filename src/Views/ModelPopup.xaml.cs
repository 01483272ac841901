/*
 * Shows a popup page with a title and message, coloring the title red for errors or
 * internet-related titles and green otherwise; each button handler removes the top popup from the
 * Mopups stack with animation.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Pages;
using Mopups.Services;
using System;

using Color = Microsoft.Maui.Graphics.Color;

namespace PACE.Views;

public partial class ModelPopup : PopupPage
{
    public ModelPopup(string title, string message)
    {
        // Must run first, because txtTitle and Message are created here from the XAML.
        InitializeComponent();

        // Set title color based on type
        if (title == "Error")
        {
            txtTitle.TextColor = Colors.Red;
        }
        else if (title.Contains("Internet"))
        {
            // Contains is case-sensitive, so a title such as "internet lost" stays green.
            txtTitle.TextColor = Colors.Red;
        }
        else
        {
            txtTitle.TextColor = Colors.Green;
        }

        txtTitle.Text = title;
        Message.Text = message;
    }
    // Close popup on Ok button click
    private void OnCancleClicked(object sender, EventArgs e)
    {
        // The pop is not awaited, so this handler returns before the animated removal finishes.
        MopupService.Instance.PopAsync(true);
    }

    private async void Close_Clicked(object sender, EventArgs e)
    {
        await MopupService.Instance.PopAsync(true);
    }
}
