namespace MivoRa.Client.MivoRa_Client_XamlTypeInfo
{
    /// <summary>
    /// XamlTypeInfoProvider
    /// </summary>
    internal partial class XamlTypeInfoProvider
    {
        private int LookupTypeIndexByName(string typeName)
        {
            if(this._typeNameTable == null)
            {
                InitTypeTables();
            }
            for(int i=0; i<this._typeNameTable.Length; i++)
            {
                if(string.CompareOrdinal(this._typeNameTable[i], typeName) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        
        private int LookupTypeIndexByType(global::System.Type type)
        {
            if(this._typeTable == null)
            {
                InitTypeTables();
            }
            for(int i=0; i<this._typeTable.Length; i++)
            {
                if(type == this._typeTable[i])
                {
                    return i;
                }
            }
            return -1;
        }
        
        private object Activate_0_XamlControlsResources() { return new global::Microsoft.UI.Xaml.Controls.XamlControlsResources(); }
        
        private object Activate_7_BaseWindow() { return new global::MivoRa.Client.Common.UI.Controls.Custom.BaseWindow(); }
        
        private object Activate_8_WindowEx() { return new global::WinUIEx.WindowEx(); }
        
        private object Activate_18_WindowContentControl() { return new global::MivoRa.Client.Common.UI.Controls.Custom.WindowContentControl(); }
        
        private object Activate_23_TitleBarMenuComponent() { return new global::MivoRa.Client.UI.Main.Components.TitleBarMenuComponent(); }
        
        private object Activate_29_TrayIconComponentView() { return new global::MivoRa.Client.UI.Tray.TrayIconComponentView(); }
        
        private object Activate_31_MainWindowShellView() { return new global::MivoRa.Client.UI.MainWindowShellView(); }
        
        private object Activate_40_MainWindow() { return new global::MivoRa.Client.MainWindow(); }
        
        private object Activate_47_DefaultConnectionItemTemplateSelector() { return new global::MivoRa.Client.Selectors.DefaultConnectionItemTemplateSelector(); }
        
        private object Activate_50_DefaultConnectionItemContainerStyleSelector() { return new global::MivoRa.Client.Selectors.DefaultConnectionItemContainerStyleSelector(); }
        
        private object Activate_53_SimpleCountryFlag() { return new global::MivoRa.Client.Common.UI.Controls.Custom.SimpleCountryFlag(); }
        
        private object Activate_57_DefaultConnectionSelector() { return new global::MivoRa.Client.UI.Controls.DefaultConnectionSelector(); }
        
        private object Activate_58_TrayLoginPageView() { return new global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageView(); }
        
        private object Activate_63_ConnectionStatusGradientView() { return new global::MivoRa.Client.UI.Main.Home.Status.ConnectionStatusGradientView(); }
        
        private object Activate_65_ConnectionStatusHeaderView() { return new global::MivoRa.Client.UI.Main.Home.Status.ConnectionStatusHeaderView(); }
        
        private object Activate_67_ConnectionCardComponentView() { return new global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentView(); }
        
        private object Activate_70_ConnectionErrorComponent() { return new global::MivoRa.Client.UI.Main.Components.ConnectionErrorComponent(); }
        
        private object Activate_72_RecentsPageView() { return new global::MivoRa.Client.UI.Main.Sidebar.Connections.Recents.RecentsPageView(); }
        
        private object Activate_77_TrayMainPageView() { return new global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayMainPageView(); }
        
        private object Activate_79_GhostButton() { return new global::MivoRa.Client.Common.UI.Controls.Custom.GhostButton(); }
        
        private object Activate_82_Cross() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.Cross(); }
        
        private object Activate_86_BrandMivoRaFilled() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.BrandMivoRaFilled(); }
        
        private object Activate_87_TrayAppShellView() { return new global::MivoRa.Client.UI.Dialogs.Tray.TrayAppShellView(); }
        
        private object Activate_92_TrayAppWindow() { return new global::MivoRa.Client.UI.Dialogs.Tray.TrayAppWindow(); }
        
        private object Activate_99_SettingsCard() { return new global::CommunityToolkit.WinUI.Controls.SettingsCard(); }
        
        private object Activate_102_Lightbulb() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.Lightbulb(); }
        
        private object Activate_103_ArrowOutSquare() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ArrowOutSquare(); }
        
        private object Activate_104_TroubleshootingShellView() { return new global::MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingShellView(); }
        
        private object Activate_107_TroubleshootingWindow() { return new global::MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingWindow(); }
        
        private object Activate_113_InfoBar() { return new global::Microsoft.UI.Xaml.Controls.InfoBar(); }
        
        private object Activate_117_InfoBarTemplateSettings() { return new global::Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings(); }
        
        private object Activate_119_LoginPageView() { return new global::MivoRa.Client.UI.Login.LoginPageView(); }
        
        private object Activate_124_FieldValidation() { return new global::MivoRa.Client.Common.UI.AttachedProperties.FieldValidation(); }
        
        private object Activate_127_ProgressRing() { return new global::Microsoft.UI.Xaml.Controls.ProgressRing(); }
        
        private object Activate_129_ArrowLeft() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ArrowLeft(); }
        
        private object Activate_130_SignInCodePageView() { return new global::MivoRa.Client.UI.Login.Pages.SignInCodePageView(); }
        
        private object Activate_134_SignInPageView() { return new global::MivoRa.Client.UI.Login.Pages.SignInPageView(); }
        
        private object Activate_136_ThreeDotsVertical() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ThreeDotsVertical(); }
        
        private object Activate_137_ArrowOutFromRectangle() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ArrowOutFromRectangle(); }
        
        private object Activate_138_CogWheel() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.CogWheel(); }
        
        private object Activate_139_User() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.User(); }
        
        private object Activate_140_QuestionCircle() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.QuestionCircle(); }
        
        private object Activate_141_ArrowsRotate() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ArrowsRotate(); }
        
        private object Activate_142_UniformGrid() { return new global::CommunityToolkit.WinUI.Controls.UniformGrid(); }
        
        private object Activate_149_DefaultConnectionSelectorView() { return new global::MivoRa.Client.UI.Main.Home.Card.DefaultConnections.DefaultConnectionSelectorView(); }
        
        private object Activate_151_ComplexCountryFlag() { return new global::MivoRa.Client.Common.UI.Controls.Custom.ComplexCountryFlag(); }
        
        private object Activate_152_ChevronDownFilled() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ChevronDownFilled(); }
        
        private object Activate_153_DetailRowButton() { return new global::MivoRa.Client.Common.UI.Controls.Custom.DetailRowButton(); }
        
        private object Activate_154_SpeedFlyoutView() { return new global::MivoRa.Client.UI.Main.Home.Details.Flyouts.SpeedFlyoutView(); }
        
        private object Activate_156_SpeedChartComponentView() { return new global::MivoRa.Client.UI.Main.Home.Details.Connection.SpeedChartComponentView(); }
        
        private object Activate_158_VolumeFlyoutView() { return new global::MivoRa.Client.UI.Main.Home.Details.Flyouts.VolumeFlyoutView(); }
        
        private object Activate_160_ConnectionDetailsPageView() { return new global::MivoRa.Client.UI.Main.Home.Details.Connection.ConnectionDetailsPageView(); }
        
        private object Activate_163_SpeedChartControl() { return new global::MivoRa.Client.UI.Main.Home.Details.Connection.SpeedChartControl(); }
        
        private object Activate_165_ArrowUpLine() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ArrowUpLine(); }
        
        private object Activate_166_ArrowDownLine() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ArrowDownLine(); }
        
        private object Activate_167_DetailsComponentView() { return new global::MivoRa.Client.UI.Main.Home.Details.DetailsComponentView(); }
        
        private object Activate_171_IllustratedHyperlinkButton() { return new global::MivoRa.Client.Common.UI.Controls.Custom.IllustratedHyperlinkButton(); }
        
        private object Activate_175_MapComponentView() { return new global::MivoRa.Client.UI.Main.Map.MapComponentView(); }
        
        private object Activate_177_SideWidgetsHostComponentView() { return new global::MivoRa.Client.UI.Main.Widgets.SideWidgetsHostComponentView(); }
        
        private object Activate_179_UpdateComponent() { return new global::MivoRa.Client.UI.Update.UpdateComponent(); }
        
        private object Activate_181_HomeComponentView() { return new global::MivoRa.Client.UI.Main.Home.HomeComponentView(); }
        
        private object Activate_183_LockOpenFilled2() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.LockOpenFilled2(); }
        
        private object Activate_184_LockFilled() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.LockFilled(); }
        
        private object Activate_185_SidebarComponentView() { return new global::MivoRa.Client.UI.Main.Sidebar.SidebarComponentView(); }
        
        private object Activate_189_PropertySizer() { return new global::CommunityToolkit.WinUI.Controls.PropertySizer(); }
        
        private object Activate_192_MainPageView() { return new global::MivoRa.Client.UI.Main.MainPageView(); }
        
        private object Activate_196_MapControl() { return new global::MivoRa.Client.Common.UI.Controls.Map.MapControl(); }
        
        private object Activate_197_List() { return new global::System.Collections.Generic.List<global::MivoRa.Client.Common.UI.Controls.Map.Country>(); }
        
        private object Activate_198_Country() { return new global::MivoRa.Client.Common.UI.Controls.Map.Country(); }
        
        private object Activate_199_ChevronRight() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.ChevronRight(); }
        
        private object Activate_200_NoServersPageView() { return new global::MivoRa.Client.UI.Main.NoServersPageView(); }
        
        private object Activate_202_SettingsPageContentControl() { return new global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl(); }
        
        private object Activate_203_PageContentControl() { return new global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl(); }
        
        private object Activate_204_SettingsPageHeaderContentControl() { return new global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageHeaderContentControl(); }
        
        private object Activate_205_PageHeaderContentControl() { return new global::MivoRa.Client.Common.UI.Controls.Custom.PageHeaderContentControl(); }
        
        private object Activate_206_HeaderedContentControl() { return new global::CommunityToolkit.WinUI.Controls.HeaderedContentControl(); }
        
        private object Activate_207_ItemsRepeater() { return new global::Microsoft.UI.Xaml.Controls.ItemsRepeater(); }
        
        private object Activate_208_ItemCollectionTransitionProvider() { return new global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider(); }
        
        private object Activate_211_TagControl() { return new global::MivoRa.Client.Common.UI.Controls.Custom.TagControl(); }
        
        private object Activate_212_AboutPageView() { return new global::MivoRa.Client.UI.Main.Settings.Pages.About.AboutPageView(); }
        
        private object Activate_216_LicensingPageView() { return new global::MivoRa.Client.UI.Main.Settings.Pages.About.LicensingPageView(); }
        
        private object Activate_218_SettingsExpander() { return new global::CommunityToolkit.WinUI.Controls.SettingsExpander(); }
        
        private object Activate_221_AutoStartupSettingsPageView() { return new global::MivoRa.Client.UI.Main.Settings.Pages.AutoStartupSettingsPageView(); }
        
        private object Activate_223_UserDetailsComponent() { return new global::MivoRa.Client.UI.Main.Settings.Pages.UserDetailsComponent(); }
        
        private object Activate_225_SettingsSectionControl() { return new global::MivoRa.Client.Common.UI.Controls.Custom.SettingsSectionControl(); }
        
        private object Activate_226_BrandMivoRa() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.BrandMivoRa(); }
        
        private object Activate_227_Code() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.Code(); }
        
        private object Activate_228_LifeRing() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.LifeRing(); }
        
        private object Activate_229_KeySkeleton() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.KeySkeleton(); }
        
        private object Activate_230_Language() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.Language(); }
        
        private object Activate_231_Bell() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.Bell(); }
        
        private object Activate_232_PowerOff() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.PowerOff(); }
        
        private object Activate_233_CommonSettingsPageView() { return new global::MivoRa.Client.UI.Main.Settings.Pages.CommonSettingsPageView(); }
        
        private object Activate_235_FileArrowOut() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.FileArrowOut(); }
        
        private object Activate_236_DebugLogsPageView() { return new global::MivoRa.Client.UI.Main.Settings.Pages.DebugLogsPageView(); }
        
        private object Activate_238_UserCircle() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.UserCircle(); }
        
        private object Activate_239_CrossBig() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.CrossBig(); }
        
        private object Activate_240_SettingsPageView() { return new global::MivoRa.Client.UI.Main.Settings.SettingsPageView(); }
        
        private object Activate_245_WidgetButton() { return new global::MivoRa.Client.Common.UI.Controls.Custom.WidgetButton(); }
        
        private object Activate_247_SettingsWidgetView() { return new global::MivoRa.Client.UI.Main.Settings.SettingsWidgetView(); }
        
        private object Activate_251_ConnectionItemTemplateSelector() { return new global::MivoRa.Client.Selectors.ConnectionItemTemplateSelector(); }
        
        private object Activate_252_DualConnectionRowButton() { return new global::MivoRa.Client.Common.UI.Controls.Custom.DualConnectionRowButton(); }
        
        private object Activate_254_ConnectionRowButton() { return new global::MivoRa.Client.Common.UI.Controls.Custom.ConnectionRowButton(); }
        
        private object Activate_256_TrashCross() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.TrashCross(); }
        
        private object Activate_257_PinSlashFilled() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.PinSlashFilled(); }
        
        private object Activate_258_PinFilled() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.PinFilled(); }
        
        private object Activate_259_ConnectionItemsControl() { return new global::MivoRa.Client.UI.Main.Sidebar.Connections.Bases.Controls.ConnectionItemsControl(); }
        
        private object Activate_261_ConnectionsPageView() { return new global::MivoRa.Client.UI.Main.Sidebar.Connections.ConnectionsPageView(); }
        
        private object Activate_266_CountriesPageView() { return new global::MivoRa.Client.UI.Main.Sidebar.Connections.Countries.CountriesPageView(); }
        
        private object Activate_268_Earth() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.Earth(); }
        
        private object Activate_269_SearchResultsPageView() { return new global::MivoRa.Client.UI.Main.Sidebar.Search.SearchResultsPageView(); }
        
        private object Activate_272_SearchTextBox() { return new global::MivoRa.Client.Common.UI.Controls.Custom.SearchTextBox(); }
        
        private object Activate_274_Magnifier() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.Magnifier(); }
        
        private object Activate_275_SideWidgetItemTemplateSelector() { return new global::MivoRa.Client.Selectors.SideWidgetItemTemplateSelector(); }
        
        private object Activate_276_MessageContentDialog() { return new global::MivoRa.Client.Common.UI.Controls.Custom.MessageContentDialog(); }
        
        private object Activate_278_OutdatedClientOverlayView() { return new global::MivoRa.Client.UI.Overlays.Information.Notification.OutdatedClientOverlayView(); }
        
        private object Activate_282_LockCheckFilled() { return new global::MivoRa.Client.Common.UI.Assets.Icons.PathIcons.LockCheckFilled(); }
        
        private object Activate_283_WelcomeOverlayView() { return new global::MivoRa.Client.UI.Overlays.Welcome.WelcomeOverlayView(); }
        
        private object Activate_285_TaskbarIcon() { return new global::H.NotifyIcon.TaskbarIcon(); }
        
        private object Activate_294_TreeViewNode() { return new global::Microsoft.UI.Xaml.Controls.TreeViewNode(); }
        
        // Static initializer calls
        private void StaticInitializer_0_XamlControlsResources() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources).TypeHandle); }
        
        private void StaticInitializer_4_Thickness() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Thickness).TypeHandle); }
        
        private void StaticInitializer_5_ValueType() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.ValueType).TypeHandle); }
        
        private void StaticInitializer_7_BaseWindow() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Common.UI.Controls.Custom.BaseWindow).TypeHandle); }
        
        private void StaticInitializer_8_WindowEx() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::WinUIEx.WindowEx).TypeHandle); }
        
        private void StaticInitializer_10_AppWindow() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Windowing.AppWindow).TypeHandle); }
        
        private void StaticInitializer_11_Icon() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::WinUIEx.Icon).TypeHandle); }
        
        private void StaticInitializer_13_WindowState() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::WinUIEx.WindowState).TypeHandle); }
        
        private void StaticInitializer_14_Enum() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Enum).TypeHandle); }
        
        private void StaticInitializer_15_AppWindowPresenter() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Windowing.AppWindowPresenter).TypeHandle); }
        
        private void StaticInitializer_16_AppWindowPresenterKind() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Windowing.AppWindowPresenterKind).TypeHandle); }
        
        private void StaticInitializer_17_SystemBackdrop() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::WinUIEx.SystemBackdrop).TypeHandle); }
        
        private void StaticInitializer_18_WindowContentControl() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Common.UI.Controls.Custom.WindowContentControl).TypeHandle); }
        
        private void StaticInitializer_21_GridLength() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.GridLength).TypeHandle); }
        
        private void StaticInitializer_23_TitleBarMenuComponent() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Components.TitleBarMenuComponent).TypeHandle); }
        
        private void StaticInitializer_25_TitleBarMenuViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Components.TitleBarMenuViewModel).TypeHandle); }
        
        private void StaticInitializer_26_ActivatableViewModelBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase).TypeHandle); }
        
        private void StaticInitializer_27_ViewModelBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Bases.ViewModels.ViewModelBase).TypeHandle); }
        
        private void StaticInitializer_28_ObservableObject() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject).TypeHandle); }
        
        private void StaticInitializer_29_TrayIconComponentView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Tray.TrayIconComponentView).TypeHandle); }
        
        private void StaticInitializer_30_TrayIconComponentViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Tray.TrayIconComponentViewModel).TypeHandle); }
        
        private void StaticInitializer_31_MainWindowShellView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.MainWindowShellView).TypeHandle); }
        
        private void StaticInitializer_32_MainWindowShellViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.MainWindowShellViewModel).TypeHandle); }
        
        private void StaticInitializer_33_ShellViewModelBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase<global::MivoRa.Client.Core.Services.Activation.IMainWindowActivator, global::MivoRa.Client.Core.Services.Navigation.IMainWindowViewNavigator>).TypeHandle); }
        
        private void StaticInitializer_34_ShellViewModelBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase<global::MivoRa.Client.Core.Services.Activation.IMainWindowActivator>).TypeHandle); }
        
        private void StaticInitializer_35_ShellViewModelBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase).TypeHandle); }
        
        private void StaticInitializer_36_MainWindowViewNavigator() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Services.Navigation.MainWindowViewNavigator).TypeHandle); }
        
        private void StaticInitializer_37_ViewNavigatorBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase).TypeHandle); }
        
        private void StaticInitializer_38_FrameActivatorBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Services.Activation.Bases.FrameActivatorBase).TypeHandle); }
        
        private void StaticInitializer_39_ActivatorBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Services.Activation.Bases.ActivatorBase<global::Microsoft.UI.Xaml.Controls.Frame>).TypeHandle); }
        
        private void StaticInitializer_40_MainWindow() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.MainWindow).TypeHandle); }
        
        private void StaticInitializer_41_MainWindowActivator() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Services.Activation.MainWindowActivator).TypeHandle); }
        
        private void StaticInitializer_42_WindowActivatorBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Services.Activation.Bases.WindowActivatorBase<global::MivoRa.Client.MainWindow>).TypeHandle); }
        
        private void StaticInitializer_43_WindowHostActivatorBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Services.Activation.Bases.WindowHostActivatorBase<global::MivoRa.Client.MainWindow>).TypeHandle); }
        
        private void StaticInitializer_44_ActivatorBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Services.Activation.Bases.ActivatorBase<global::MivoRa.Client.MainWindow>).TypeHandle); }
        
        private void StaticInitializer_45_MainWindowOverlayActivator() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Services.Activation.MainWindowOverlayActivator).TypeHandle); }
        
        private void StaticInitializer_46_OverlayActivatorBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Services.Activation.Bases.OverlayActivatorBase<global::MivoRa.Client.MainWindow>).TypeHandle); }
        
        private void StaticInitializer_47_DefaultConnectionItemTemplateSelector() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Selectors.DefaultConnectionItemTemplateSelector).TypeHandle); }
        
        private void StaticInitializer_50_DefaultConnectionItemContainerStyleSelector() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Selectors.DefaultConnectionItemContainerStyleSelector).TypeHandle); }
        
        private void StaticInitializer_53_SimpleCountryFlag() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Common.UI.Controls.Custom.SimpleCountryFlag).TypeHandle); }
        
        private void StaticInitializer_55_FlagType() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Common.Enums.FlagType).TypeHandle); }
        
        private void StaticInitializer_57_DefaultConnectionSelector() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Controls.DefaultConnectionSelector).TypeHandle); }
        
        private void StaticInitializer_58_TrayLoginPageView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageView).TypeHandle); }
        
        private void StaticInitializer_60_TrayLoginPageViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Dialogs.Tray.Pages.TrayLoginPageViewModel).TypeHandle); }
        
        private void StaticInitializer_61_PageViewModelBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase<global::MivoRa.Client.Core.Services.Navigation.ITrayAppViewNavigator>).TypeHandle); }
        
        private void StaticInitializer_62_PageViewModelBase() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase).TypeHandle); }
        
        private void StaticInitializer_63_ConnectionStatusGradientView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Home.Status.ConnectionStatusGradientView).TypeHandle); }
        
        private void StaticInitializer_64_ConnectionStatusGradientViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Home.Status.ConnectionStatusGradientViewModel).TypeHandle); }
        
        private void StaticInitializer_65_ConnectionStatusHeaderView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Home.Status.ConnectionStatusHeaderView).TypeHandle); }
        
        private void StaticInitializer_66_ConnectionStatusHeaderViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Home.Status.ConnectionStatusHeaderViewModel).TypeHandle); }
        
        private void StaticInitializer_67_ConnectionCardComponentView() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentView).TypeHandle); }
        
        private void StaticInitializer_69_ConnectionCardComponentViewModel() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Home.Card.ConnectionCardComponentViewModel).TypeHandle); }
        
        private void StaticInitializer_70_ConnectionErrorComponent() { global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::MivoRa.Client.UI.Main.Components.ConnectionErrorComponent).TypeHandle); }
    }
}
