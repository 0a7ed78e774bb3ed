#pragma warning disable 1591

namespace MivoRa.Client.MivoRa_Client_XamlTypeInfo
{
    using global::System;
    using global::Microsoft.UI.Xaml;
    using global::Microsoft.UI.Xaml.Data;
    using global::Microsoft.UI.Xaml.Input;
    using global::Microsoft.UI.Xaml.Interop;
    using global::Microsoft.UI.Xaml.Media;
    using global::Microsoft.UI.Xaml.Media.Animation;
    using global::Microsoft.Windows.AppNotifications;
    using global::Microsoft.Windows.AppNotifications.Builder;
    using global::Microsoft.Windows.Globalization;
    using global::System.CodeDom.Compiler;
    using global::System.Collections.Generic;
    using global::WinRT;
    using global::Windows.ApplicationModel.Resources;
    
    
    internal partial class XamlTypeInfoProvider
    {
        private object get_178_MapControl_IsDisconnected(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).IsDisconnected;
        }
        private void set_178_MapControl_IsDisconnected(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).IsDisconnected = (global::System.Boolean)Value;
        }
        private object get_179_MapControl_LeftOffset(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).LeftOffset;
        }
        private void set_179_MapControl_LeftOffset(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).LeftOffset = (global::System.Double)Value;
        }
        private object get_180_MapControl_TopOffset(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).TopOffset;
        }
        private void set_180_MapControl_TopOffset(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).TopOffset = (global::System.Double)Value;
        }
        private object get_181_MapControl_RightOffset(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).RightOffset;
        }
        private void set_181_MapControl_RightOffset(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).RightOffset = (global::System.Double)Value;
        }
        private object get_182_MapControl_BottomOffset(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).BottomOffset;
        }
        private void set_182_MapControl_BottomOffset(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).BottomOffset = (global::System.Double)Value;
        }
        private object get_183_MapControl_TitleBarHeight(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).TitleBarHeight;
        }
        private void set_183_MapControl_TitleBarHeight(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).TitleBarHeight = (global::System.Double)Value;
        }
        private object get_184_MapControl_ConnectPhrase(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).ConnectPhrase;
        }
        private void set_184_MapControl_ConnectPhrase(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Map.MapControl)instance).ConnectPhrase = (global::System.String)Value;
        }
        private object get_185_NoServersPageView_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.NoServersPageView)instance).ViewModel;
        }
        private object get_186_SettingsPageContentControl_ApplyCommand(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommand;
        }
        private void set_186_SettingsPageContentControl_ApplyCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_187_PageContentControl_BackCommand(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).BackCommand;
        }
        private void set_187_PageContentControl_BackCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).BackCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_188_PageContentControl_CanContentScroll(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).CanContentScroll;
        }
        private void set_188_PageContentControl_CanContentScroll(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).CanContentScroll = (global::System.Boolean)Value;
        }
        private object get_189_SettingsPageContentControl_CloseCommand(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).CloseCommand;
        }
        private void set_189_SettingsPageContentControl_CloseCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).CloseCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_190_PageContentControl_IsBackButtonVisible(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).IsBackButtonVisible;
        }
        private void set_190_PageContentControl_IsBackButtonVisible(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).IsBackButtonVisible = (global::System.Boolean)Value;
        }
        private object get_191_PageContentControl_PageHeader(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeader;
        }
        private void set_191_PageContentControl_PageHeader(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeader = Value;
        }
        private object get_192_SettingsPageContentControl_StickyContent(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).StickyContent;
        }
        private void set_192_SettingsPageContentControl_StickyContent(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).StickyContent = Value;
        }
        private object get_193_SettingsPageContentControl_ApplyCommandParameter(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommandParameter;
        }
        private void set_193_SettingsPageContentControl_ApplyCommandParameter(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommandParameter = Value;
        }
        private object get_194_SettingsPageContentControl_ApplyCommandText(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommandText;
        }
        private void set_194_SettingsPageContentControl_ApplyCommandText(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommandText = (global::System.String)Value;
        }
        private object get_195_SettingsPageContentControl_CloseButtonText(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).CloseButtonText;
        }
        private void set_195_SettingsPageContentControl_CloseButtonText(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).CloseButtonText = (global::System.String)Value;
        }
        private object get_196_PageContentControl_PageHeaderFontSize(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderFontSize;
        }
        private void set_196_PageContentControl_PageHeaderFontSize(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderFontSize = (global::System.Double)Value;
        }
        private object get_197_PageContentControl_PageHeaderFontWeight(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderFontWeight;
        }
        private void set_197_PageContentControl_PageHeaderFontWeight(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderFontWeight = (global::Windows.UI.Text.FontWeight)Value;
        }
        private object get_198_PageContentControl_PageHeaderLineHeight(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderLineHeight;
        }
        private void set_198_PageContentControl_PageHeaderLineHeight(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderLineHeight = (global::System.Double)Value;
        }
        private object get_199_PageContentControl_MaxContentWidth(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).MaxContentWidth;
        }
        private void set_199_PageContentControl_MaxContentWidth(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).MaxContentWidth = (global::System.Double)Value;
        }
        private object get_200_PageContentControl_IsCompact(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).IsCompact;
        }
        private void set_200_PageContentControl_IsCompact(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).IsCompact = (global::System.Boolean)Value;
        }
        private object get_201_PageContentControl_BackCommandParameter(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).BackCommandParameter;
        }
        private void set_201_PageContentControl_BackCommandParameter(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).BackCommandParameter = Value;
        }
        private object get_202_PageContentControl_PageHeaderTemplate(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderTemplate;
        }
        private void set_202_PageContentControl_PageHeaderTemplate(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_203_HeaderedContentControl_Header(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.HeaderedContentControl)instance).Header;
        }
        private void set_203_HeaderedContentControl_Header(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.HeaderedContentControl)instance).Header = Value;
        }
        private object get_204_PageHeaderContentControl_Illustration(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.PageHeaderContentControl)instance).Illustration;
        }
        private void set_204_PageHeaderContentControl_Illustration(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageHeaderContentControl)instance).Illustration = Value;
        }
        private object get_205_HeaderedContentControl_Orientation(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.HeaderedContentControl)instance).Orientation;
        }
        private void set_205_HeaderedContentControl_Orientation(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.HeaderedContentControl)instance).Orientation = (global::Microsoft.UI.Xaml.Controls.Orientation)Value;
        }
        private object get_206_HeaderedContentControl_HeaderTemplate(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.HeaderedContentControl)instance).HeaderTemplate;
        }
        private void set_206_HeaderedContentControl_HeaderTemplate(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.HeaderedContentControl)instance).HeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_207_ItemsRepeater_ItemTemplate(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTemplate;
        }
        private void set_207_ItemsRepeater_ItemTemplate(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTemplate = Value;
        }
        private object get_208_ItemsRepeater_ItemsSource(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSource;
        }
        private void set_208_ItemsRepeater_ItemsSource(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSource = Value;
        }
        private object get_209_ItemsRepeater_Background(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Background;
        }
        private void set_209_ItemsRepeater_Background(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Background = (global::Microsoft.UI.Xaml.Media.Brush)Value;
        }
        private object get_210_ItemsRepeater_HorizontalCacheLength(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).HorizontalCacheLength;
        }
        private void set_210_ItemsRepeater_HorizontalCacheLength(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).HorizontalCacheLength = (global::System.Double)Value;
        }
        private object get_211_ItemsRepeater_ItemTransitionProvider(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTransitionProvider;
        }
        private void set_211_ItemsRepeater_ItemTransitionProvider(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTransitionProvider = (global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider)Value;
        }
        private object get_212_ItemsRepeater_ItemsSourceView(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSourceView;
        }
        private object get_213_ItemsRepeater_Layout(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Layout;
        }
        private void set_213_ItemsRepeater_Layout(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Layout = (global::Microsoft.UI.Xaml.Controls.Layout)Value;
        }
        private object get_214_ItemsRepeater_VerticalCacheLength(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).VerticalCacheLength;
        }
        private void set_214_ItemsRepeater_VerticalCacheLength(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).VerticalCacheLength = (global::System.Double)Value;
        }
        private object get_215_TagControl_Text(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.TagControl)instance).Text;
        }
        private void set_215_TagControl_Text(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.TagControl)instance).Text = (global::System.String)Value;
        }
        private object get_216_TagControl_Icon(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.TagControl)instance).Icon;
        }
        private void set_216_TagControl_Icon(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.TagControl)instance).Icon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value;
        }
        private object get_217_AboutPageView_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.Pages.About.AboutPageView)instance).ViewModel;
        }
        private object get_218_LicensingPageView_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.Pages.About.LicensingPageView)instance).ViewModel;
        }
        private object get_219_SettingsExpander_Content(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).Content;
        }
        private void set_219_SettingsExpander_Content(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).Content = Value;
        }
        private object get_220_SettingsExpander_Description(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).Description;
        }
        private void set_220_SettingsExpander_Description(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).Description = Value;
        }
        private object get_221_SettingsExpander_Header(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).Header;
        }
        private void set_221_SettingsExpander_Header(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).Header = Value;
        }
        private object get_222_SettingsExpander_IsExpanded(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).IsExpanded;
        }
        private void set_222_SettingsExpander_IsExpanded(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).IsExpanded = (global::System.Boolean)Value;
        }
        private object get_223_SettingsExpander_Items(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).Items;
        }
        private void set_223_SettingsExpander_Items(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).Items = (global::System.Collections.Generic.IList<global::System.Object>)Value;
        }
        private object get_224_SettingsExpander_ItemsSource(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemsSource;
        }
        private void set_224_SettingsExpander_ItemsSource(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemsSource = Value;
        }
        private object get_225_SettingsExpander_ItemTemplate(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemTemplate;
        }
        private void set_225_SettingsExpander_ItemTemplate(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemTemplate = Value;
        }
        private object get_226_SettingsExpander_ItemContainerStyleSelector(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemContainerStyleSelector;
        }
        private void set_226_SettingsExpander_ItemContainerStyleSelector(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemContainerStyleSelector = (global::Microsoft.UI.Xaml.Controls.StyleSelector)Value;
        }
        private object get_227_SettingsExpander_HeaderIcon(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).HeaderIcon;
        }
        private void set_227_SettingsExpander_HeaderIcon(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).HeaderIcon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value;
        }
        private object get_228_SettingsExpander_ItemsHeader(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemsHeader;
        }
        private void set_228_SettingsExpander_ItemsHeader(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemsHeader = (global::Microsoft.UI.Xaml.UIElement)Value;
        }
        private object get_229_SettingsExpander_ItemsFooter(object instance)
        {
            return ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemsFooter;
        }
        private void set_229_SettingsExpander_ItemsFooter(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsExpander)instance).ItemsFooter = (global::Microsoft.UI.Xaml.UIElement)Value;
        }
        private object get_230_AutoStartupSettingsPageView_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.Pages.AutoStartupSettingsPageView)instance).ViewModel;
        }
        private object get_231_UserDetailsComponent_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.Pages.UserDetailsComponent)instance).ViewModel;
        }
        private object get_232_SettingsSectionControl_Title(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsSectionControl)instance).Title;
        }
        private void set_232_SettingsSectionControl_Title(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsSectionControl)instance).Title = (global::System.String)Value;
        }
        private object get_233_CommonSettingsPageView_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.Pages.CommonSettingsPageView)instance).ViewModel;
        }
        private object get_234_DebugLogsPageView_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.Pages.DebugLogsPageView)instance).ViewModel;
        }
        private object get_235_SettingsPageView_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.SettingsPageView)instance).ViewModel;
        }
        private object get_236_SettingsPageView_Navigator(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.SettingsPageView)instance).Navigator;
        }
        private object get_237_WidgetButton_Text(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.WidgetButton)instance).Text;
        }
        private void set_237_WidgetButton_Text(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.WidgetButton)instance).Text = (global::System.String)Value;
        }
        private object get_238_WidgetButton_IsActive(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.WidgetButton)instance).IsActive;
        }
        private void set_238_WidgetButton_IsActive(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.WidgetButton)instance).IsActive = (global::System.Boolean)Value;
        }
        private object get_239_WidgetButton_OnHoverFlyout(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.WidgetButton)instance).OnHoverFlyout;
        }
        private void set_239_WidgetButton_OnHoverFlyout(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.WidgetButton)instance).OnHoverFlyout = (global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase)Value;
        }
        private object get_240_SettingsWidgetView_ViewModel(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Settings.SettingsWidgetView)instance).ViewModel;
        }
        private object get_241_ConnectionItemTemplateSelector_CountryLocationItemTemplate(object instance)
        {
            return ((global::MivoRa.Client.Selectors.ConnectionItemTemplateSelector)instance).CountryLocationItemTemplate;
        }
        private void set_241_ConnectionItemTemplateSelector_CountryLocationItemTemplate(object instance, object Value)
        {
            ((global::MivoRa.Client.Selectors.ConnectionItemTemplateSelector)instance).CountryLocationItemTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_242_ConnectionItemTemplateSelector_GenericCountryLocationItemTemplate(object instance)
        {
            return ((global::MivoRa.Client.Selectors.ConnectionItemTemplateSelector)instance).GenericCountryLocationItemTemplate;
        }
        private void set_242_ConnectionItemTemplateSelector_GenericCountryLocationItemTemplate(object instance, object Value)
        {
            ((global::MivoRa.Client.Selectors.ConnectionItemTemplateSelector)instance).GenericCountryLocationItemTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_243_ConnectionItemTemplateSelector_RecentConnectionItemTemplate(object instance)
        {
            return ((global::MivoRa.Client.Selectors.ConnectionItemTemplateSelector)instance).RecentConnectionItemTemplate;
        }
        private void set_243_ConnectionItemTemplateSelector_RecentConnectionItemTemplate(object instance, object Value)
        {
            ((global::MivoRa.Client.Selectors.ConnectionItemTemplateSelector)instance).RecentConnectionItemTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_244_DualConnectionRowButton_SecondaryCommandFlyout(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualConnectionRowButton)instance).SecondaryCommandFlyout;
        }
        private void set_244_DualConnectionRowButton_SecondaryCommandFlyout(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualConnectionRowButton)instance).SecondaryCommandFlyout = (global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase)Value;
        }
        private object get_245_DualConnectionRowButton_SecondaryCommand(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualConnectionRowButton)instance).SecondaryCommand;
        }
        private void set_245_DualConnectionRowButton_SecondaryCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualConnectionRowButton)instance).SecondaryCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_246_DualConnectionRowButton_SecondaryCommandParameter(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualConnectionRowButton)instance).SecondaryCommandParameter;
        }
        private void set_246_DualConnectionRowButton_SecondaryCommandParameter(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualConnectionRowButton)instance).SecondaryCommandParameter = Value;
        }
        private object get_247_ConnectionRowButton_ActionLabel(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ConnectionRowButton)instance).ActionLabel;
        }
        private void set_247_ConnectionRowButton_ActionLabel(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ConnectionRowButton)instance).ActionLabel = (global::System.String)Value;
        }
        private object get_248_ConnectionRowButton_Description(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ConnectionRowButton)instance).Description;
        }
        private void set_248_ConnectionRowButton_Description(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ConnectionRowButton)instance).Description = (global::System.String)Value;
        }
        private object get_249_ConnectionRowButtonBase_Header(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).Header;
        }
        private void set_249_ConnectionRowButtonBase_Header(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).Header = (global::System.String)Value;
        }
        private object get_250_ConnectionRowButtonBase_IsActiveConnection(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).IsActiveConnection;
        }
        private void set_250_ConnectionRowButtonBase_IsActiveConnection(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).IsActiveConnection = (global::System.Boolean)Value;
        }
        private object get_251_ConnectionRowButton_IsDescriptionVisible(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ConnectionRowButton)instance).IsDescriptionVisible;
        }
        private void set_251_ConnectionRowButton_IsDescriptionVisible(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ConnectionRowButton)instance).IsDescriptionVisible = (global::System.Boolean)Value;
        }
        private object get_252_ConnectionRowButtonBase_Icon(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).Icon;
        }
        private void set_252_ConnectionRowButtonBase_Icon(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).Icon = (global::System.Object)Value;
        }
        private object get_253_ConnectionRowButtonBase_IsUnderMaintenance(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).IsUnderMaintenance;
        }
        private void set_253_ConnectionRowButtonBase_IsUnderMaintenance(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).IsUnderMaintenance = (global::System.Boolean)Value;
        }
        private object get_254_ConnectionRowButtonBase_IsRestricted(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).IsRestricted;
        }
        private void set_254_ConnectionRowButtonBase_IsRestricted(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).IsRestricted = (global::System.Boolean)Value;
        }
        private object get_255_ConnectionRowButtonBase_SupportsP2P(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).SupportsP2P;
        }
        private void set_255_ConnectionRowButtonBase_SupportsP2P(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).SupportsP2P = (global::System.Boolean)Value;
        }
        private object get_256_ConnectionRowButtonBase_SupportsTor(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).SupportsTor;
        }
        private void set_256_ConnectionRowButtonBase_SupportsTor(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).SupportsTor = (global::System.Boolean)Value;
        }
        private object get_257_ConnectionRowButtonBase_P2PLabel(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).P2PLabel;
        }
        private void set_257_ConnectionRowButtonBase_P2PLabel(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).P2PLabel = (global::System.String)Value;
        }
        private object get_258_ConnectionRowButtonBase_TorLabel(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).TorLabel;
        }
        private void set_258_ConnectionRowButtonBase_TorLabel(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase)instance).TorLabel = (global::System.String)Value;
        }
        private object get_259_ConnectionItemsControl_ItemsSource(object instance)
        {
            return ((global::MivoRa.Client.UI.Main.Sidebar.Connections.Bases.Controls.ConnectionItemsControl)instance).ItemsSource;
        }
    }
}
