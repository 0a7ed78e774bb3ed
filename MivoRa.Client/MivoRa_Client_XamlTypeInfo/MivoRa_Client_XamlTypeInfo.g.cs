#pragma warning disable 1591

namespace MivoRa.Client.MivoRa_Client_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlType CreateXamlType(int typeIndex)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type userType = _typeTable[typeIndex];

            switch (typeIndex)
            {
                case 0:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.ResourceDictionary"));
                    type.Activator = Activate_0_XamlControlsResources;
                    type.StaticInitializer = StaticInitializer_0_XamlControlsResources;
                    type.DictionaryAdd = MapAdd_0_XamlControlsResources;
                    type.AddMemberName("UseCompactResources");
                    xamlType = type;

                    break;
                }
                case 1:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 2:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 3:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 4:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    type.StaticInitializer = StaticInitializer_4_Thickness;
                    type.AddMemberName("Left");
                    type.AddMemberName("Top");
                    type.AddMemberName("Right");
                    type.AddMemberName("Bottom");
                    xamlType = type;

                    break;
                }
                case 5:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_5_ValueType;
                    xamlType = type;

                    break;
                }
                case 6:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 7:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("WinUIEx.WindowEx"));
                    type.Activator = Activate_7_BaseWindow;
                    type.StaticInitializer = StaticInitializer_7_BaseWindow;
                    type.SetContentPropertyName("WinUIEx.WindowEx.WindowContent");
                    type.AddMemberName("IsLoaded");
                    xamlType = type;

                    break;
                }
                case 8:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Window"));
                    type.Activator = Activate_8_WindowEx;
                    type.StaticInitializer = StaticInitializer_8_WindowEx;
                    type.SetContentPropertyName("WinUIEx.WindowEx.WindowContent");
                    type.AddMemberName("WindowContent");
                    type.AddMemberName("MinWidth");
                    type.AddMemberName("MinHeight");
                    type.AddMemberName("IsAlwaysOnTop");
                    type.AddMemberName("IsMaximizable");
                    type.AddMemberName("IsMinimizable");
                    type.AddMemberName("IsResizable");
                    type.AddMemberName("IsTitleBarVisible");
                    type.AddMemberName("Width");
                    type.AddMemberName("Height");
                    type.AddMemberName("AppWindow");
                    type.AddMemberName("TaskBarIcon");
                    type.AddMemberName("Title");
                    type.AddMemberName("PersistenceId");
                    type.AddMemberName("IsVisibleInTray");
                    type.AddMemberName("WindowState");
                    type.AddMemberName("IsShownInSwitchers");
                    type.AddMemberName("Presenter");
                    type.AddMemberName("PresenterKind");
                    type.AddMemberName("MaxWidth");
                    type.AddMemberName("MaxHeight");
                    type.AddMemberName("Backdrop");
                    xamlType = type;

                    break;
                }
                case 9:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 10:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_10_AppWindow;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 11:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_11_Icon;
                    type.SetIsReturnTypeStub();
                    type.CreateFromStringMethod = WinUIEx.Icon.FromFile;
                    xamlType = type;

                    break;
                }
                case 12:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 13:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_13_WindowState;
                    type.AddEnumValue("Normal", WinUIEx.WindowState.Normal);
                    type.AddEnumValue("Minimized", WinUIEx.WindowState.Minimized);
                    type.AddEnumValue("Maximized", WinUIEx.WindowState.Maximized);
                    xamlType = type;

                    break;
                }
                case 14:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    type.StaticInitializer = StaticInitializer_14_Enum;
                    xamlType = type;

                    break;
                }
                case 15:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_15_AppWindowPresenter;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 16:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_16_AppWindowPresenterKind;
                    type.AddEnumValue("Default", Microsoft.UI.Windowing.AppWindowPresenterKind.Default);
                    type.AddEnumValue("CompactOverlay", Microsoft.UI.Windowing.AppWindowPresenterKind.CompactOverlay);
                    type.AddEnumValue("FullScreen", Microsoft.UI.Windowing.AppWindowPresenterKind.FullScreen);
                    type.AddEnumValue("Overlapped", Microsoft.UI.Windowing.AppWindowPresenterKind.Overlapped);
                    xamlType = type;

                    break;
                }
                case 17:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_17_SystemBackdrop;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 18:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    type.Activator = Activate_18_WindowContentControl;
                    type.StaticInitializer = StaticInitializer_18_WindowContentControl;
                    type.AddMemberName("Title");
                    type.AddMemberName("IconSource");
                    type.AddMemberName("TitleBarButtonsLength");
                    type.AddMemberName("TitleBarLeftContent");
                    type.AddMemberName("InnerBackground");
                    type.AddMemberName("TitleBarSpacing");
                    type.AddMemberName("IsTitleBarVisible");
                    type.AddMemberName("TitleBarHeight");
                    type.AddMemberName("TitleBarPadding");
                    type.AddMemberName("TitleBarOpacity");
                    xamlType = type;

                    break;
                }
                case 19:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 20:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 21:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    type.StaticInitializer = StaticInitializer_21_GridLength;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 22:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 23:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_23_TitleBarMenuComponent;
                    type.StaticInitializer = StaticInitializer_23_TitleBarMenuComponent;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 24:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 25:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_25_TitleBarMenuViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 26:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ViewModelBase"));
                    type.StaticInitializer = StaticInitializer_26_ActivatableViewModelBase;
                    xamlType = type;

                    break;
                }
                case 27:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"));
                    type.StaticInitializer = StaticInitializer_27_ViewModelBase;
                    xamlType = type;

                    break;
                }
                case 28:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_28_ObservableObject;
                    xamlType = type;

                    break;
                }
                case 29:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_29_TrayIconComponentView;
                    type.StaticInitializer = StaticInitializer_29_TrayIconComponentView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 30:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ViewModelBase"));
                    type.StaticInitializer = StaticInitializer_30_TrayIconComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 31:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_31_MainWindowShellView;
                    type.StaticInitializer = StaticInitializer_31_MainWindowShellView;
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("Navigator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 32:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase`2<MivoRa.Client.Core.Services.Activation.IMainWindowActivator, MivoRa.Client.Core.Services.Navigation.IMainWindowViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_32_MainWindowShellViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 33:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase`1<MivoRa.Client.Core.Services.Activation.IMainWindowActivator>"));
                    type.StaticInitializer = StaticInitializer_33_ShellViewModelBase;
                    xamlType = type;

                    break;
                }
                case 34:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase"));
                    type.StaticInitializer = StaticInitializer_34_ShellViewModelBase;
                    xamlType = type;

                    break;
                }
                case 35:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_35_ShellViewModelBase;
                    xamlType = type;

                    break;
                }
                case 36:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase"));
                    type.StaticInitializer = StaticInitializer_36_MainWindowViewNavigator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 37:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.FrameActivatorBase"));
                    type.StaticInitializer = StaticInitializer_37_ViewNavigatorBase;
                    xamlType = type;

                    break;
                }
                case 38:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.ActivatorBase`1<Microsoft.UI.Xaml.Controls.Frame>"));
                    type.StaticInitializer = StaticInitializer_38_FrameActivatorBase;
                    xamlType = type;

                    break;
                }
                case 39:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_39_ActivatorBase;
                    xamlType = type;

                    break;
                }
                case 40:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Controls.Custom.BaseWindow"));
                    type.Activator = Activate_40_MainWindow;
                    type.StaticInitializer = StaticInitializer_40_MainWindow;
                    type.SetContentPropertyName("WinUIEx.WindowEx.WindowContent");
                    type.AddMemberName("WindowActivator");
                    type.AddMemberName("OverlayActivator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 41:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.WindowActivatorBase`1<MivoRa.Client.MainWindow>"));
                    type.StaticInitializer = StaticInitializer_41_MainWindowActivator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 42:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.WindowHostActivatorBase`1<MivoRa.Client.MainWindow>"));
                    type.StaticInitializer = StaticInitializer_42_WindowActivatorBase;
                    xamlType = type;

                    break;
                }
                case 43:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.ActivatorBase`1<MivoRa.Client.MainWindow>"));
                    type.StaticInitializer = StaticInitializer_43_WindowHostActivatorBase;
                    xamlType = type;

                    break;
                }
                case 44:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_44_ActivatorBase;
                    xamlType = type;

                    break;
                }
                case 45:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.OverlayActivatorBase`1<MivoRa.Client.MainWindow>"));
                    type.StaticInitializer = StaticInitializer_45_MainWindowOverlayActivator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 46:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.WindowHostActivatorBase`1<MivoRa.Client.MainWindow>"));
                    type.StaticInitializer = StaticInitializer_46_OverlayActivatorBase;
                    xamlType = type;

                    break;
                }
                case 47:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.DataTemplateSelector"));
                    type.Activator = Activate_47_DefaultConnectionItemTemplateSelector;
                    type.StaticInitializer = StaticInitializer_47_DefaultConnectionItemTemplateSelector;
                    type.AddMemberName("FastestConnectionItemTemplate");
                    type.AddMemberName("LastConnectionItemTemplate");
                    type.AddMemberName("RecentConnectionItemTemplate");
                    type.AddMemberName("SeparatorItemTemplate");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 48:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 49:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 50:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.StyleSelector"));
                    type.Activator = Activate_50_DefaultConnectionItemContainerStyleSelector;
                    type.StaticInitializer = StaticInitializer_50_DefaultConnectionItemContainerStyleSelector;
                    type.AddMemberName("DefaultItemStyle");
                    type.AddMemberName("SeparatorItemStyle");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 51:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 52:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 53:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    type.Activator = Activate_53_SimpleCountryFlag;
                    type.StaticInitializer = StaticInitializer_53_SimpleCountryFlag;
                    type.AddMemberName("FlagType");
                    type.AddMemberName("CountryCode");
                    type.AddMemberName("IsSecureCore");
                    type.AddMemberName("UseShorterSecureCoreOutline");
                    xamlType = type;

                    break;
                }
                case 54:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 55:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_55_FlagType;
                    type.AddEnumValue("Fastest", MivoRa.Client.Common.Enums.FlagType.Fastest);
                    type.AddEnumValue("Latest", MivoRa.Client.Common.Enums.FlagType.Latest);
                    type.AddEnumValue("Random", MivoRa.Client.Common.Enums.FlagType.Random);
                    type.AddEnumValue("Gateway", MivoRa.Client.Common.Enums.FlagType.Gateway);
                    type.AddEnumValue("Country", MivoRa.Client.Common.Enums.FlagType.Country);
                    xamlType = type;

                    break;
                }
                case 56:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 57:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_57_DefaultConnectionSelector;
                    type.StaticInitializer = StaticInitializer_57_DefaultConnectionSelector;
                    type.AddMemberName("ItemsSource");
                    type.AddMemberName("SelectedItem");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 58:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_58_TrayLoginPageView;
                    type.StaticInitializer = StaticInitializer_58_TrayLoginPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 59:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 60:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.ITrayAppViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_60_TrayLoginPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 61:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_61_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 62:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_62_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 63:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_63_ConnectionStatusGradientView;
                    type.StaticInitializer = StaticInitializer_63_ConnectionStatusGradientView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 64:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_64_ConnectionStatusGradientViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 65:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_65_ConnectionStatusHeaderView;
                    type.StaticInitializer = StaticInitializer_65_ConnectionStatusHeaderView;
                    type.AddMemberName("UseSimplifiedVersion");
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 66:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_66_ConnectionStatusHeaderViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 67:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_67_ConnectionCardComponentView;
                    type.StaticInitializer = StaticInitializer_67_ConnectionCardComponentView;
                    type.AddMemberName("ButtonsAlignment");
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 68:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 69:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_69_ConnectionCardComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 70:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_70_ConnectionErrorComponent;
                    type.StaticInitializer = StaticInitializer_70_ConnectionErrorComponent;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 71:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ViewModelBase"));
                    type.StaticInitializer = StaticInitializer_71_ConnectionErrorViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 72:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_72_RecentsPageView;
                    type.StaticInitializer = StaticInitializer_72_RecentsPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 73:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.Sidebar.Connections.Bases.ViewModels.ConnectionPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_73_RecentsPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 74:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.Sidebar.Bases.ConnectionListViewModelBase`1<MivoRa.Client.Core.Services.Navigation.IConnectionsViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_74_ConnectionPageViewModelBase;
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 75:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.IConnectionsViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_75_ConnectionListViewModelBase;
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 76:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_76_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 77:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_77_TrayMainPageView;
                    type.StaticInitializer = StaticInitializer_77_TrayMainPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 78:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.ITrayAppViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_78_TrayMainPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 79:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Button"));
                    type.Activator = Activate_79_GhostButton;
                    type.StaticInitializer = StaticInitializer_79_GhostButton;
                    type.AddMemberName("LeftIcon");
                    type.AddMemberName("RightIcon");
                    xamlType = type;

                    break;
                }
                case 80:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 81:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 82:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_82_Cross;
                    type.StaticInitializer = StaticInitializer_82_Cross;
                    xamlType = type;

                    break;
                }
                case 83:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.PathIcon"));
                    type.StaticInitializer = StaticInitializer_83_CustomPathIcon;
                    type.AddMemberName("Size");
                    xamlType = type;

                    break;
                }
                case 84:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 85:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_85_PathIconSize;
                    type.AddEnumValue("Pixels16", MivoRa.Client.Common.UI.Assets.Icons.Base.PathIconSize.Pixels16);
                    type.AddEnumValue("Pixels20", MivoRa.Client.Common.UI.Assets.Icons.Base.PathIconSize.Pixels20);
                    type.AddEnumValue("Pixels24", MivoRa.Client.Common.UI.Assets.Icons.Base.PathIconSize.Pixels24);
                    type.AddEnumValue("Pixels32", MivoRa.Client.Common.UI.Assets.Icons.Base.PathIconSize.Pixels32);
                    xamlType = type;

                    break;
                }
                case 86:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_86_BrandMivoRaFilled;
                    type.StaticInitializer = StaticInitializer_86_BrandMivoRaFilled;
                    xamlType = type;

                    break;
                }
                case 87:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_87_TrayAppShellView;
                    type.StaticInitializer = StaticInitializer_87_TrayAppShellView;
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("Navigator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 88:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase`2<MivoRa.Client.Core.Services.Activation.ITrayAppWindowActivator, MivoRa.Client.Core.Services.Navigation.ITrayAppViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_88_TrayAppShellViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 89:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase`1<MivoRa.Client.Core.Services.Activation.ITrayAppWindowActivator>"));
                    type.StaticInitializer = StaticInitializer_89_ShellViewModelBase;
                    xamlType = type;

                    break;
                }
                case 90:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase"));
                    type.StaticInitializer = StaticInitializer_90_ShellViewModelBase;
                    xamlType = type;

                    break;
                }
                case 91:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase"));
                    type.StaticInitializer = StaticInitializer_91_TrayAppViewNavigator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 92:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Controls.Custom.BaseWindow"));
                    type.Activator = Activate_92_TrayAppWindow;
                    type.StaticInitializer = StaticInitializer_92_TrayAppWindow;
                    type.SetContentPropertyName("WinUIEx.WindowEx.WindowContent");
                    type.AddMemberName("WindowActivator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 93:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.DialogActivatorBase`1<MivoRa.Client.UI.Dialogs.Tray.TrayAppWindow>"));
                    type.StaticInitializer = StaticInitializer_93_TrayAppWindowActivator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 94:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.WindowActivatorBase`1<MivoRa.Client.UI.Dialogs.Tray.TrayAppWindow>"));
                    type.StaticInitializer = StaticInitializer_94_DialogActivatorBase;
                    xamlType = type;

                    break;
                }
                case 95:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.WindowHostActivatorBase`1<MivoRa.Client.UI.Dialogs.Tray.TrayAppWindow>"));
                    type.StaticInitializer = StaticInitializer_95_WindowActivatorBase;
                    xamlType = type;

                    break;
                }
                case 96:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.ActivatorBase`1<MivoRa.Client.UI.Dialogs.Tray.TrayAppWindow>"));
                    type.StaticInitializer = StaticInitializer_96_WindowHostActivatorBase;
                    xamlType = type;

                    break;
                }
                case 97:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_97_ActivatorBase;
                    xamlType = type;

                    break;
                }
                case 98:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    type.StaticInitializer = StaticInitializer_98_FontWeight;
                    xamlType = type;

                    break;
                }
                case 99:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Primitives.ButtonBase"));
                    type.Activator = Activate_99_SettingsCard;
                    type.StaticInitializer = StaticInitializer_99_SettingsCard;
                    type.AddMemberName("Description");
                    type.AddMemberName("Header");
                    type.AddMemberName("HeaderIcon");
                    type.AddMemberName("ActionIcon");
                    type.AddMemberName("IsActionIconVisible");
                    type.AddMemberName("IsClickEnabled");
                    type.AddMemberName("ActionIconToolTip");
                    type.AddMemberName("ContentAlignment");
                    xamlType = type;

                    break;
                }
                case 100:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 101:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_101_ContentAlignment;
                    type.AddEnumValue("Right", CommunityToolkit.WinUI.Controls.ContentAlignment.Right);
                    type.AddEnumValue("Left", CommunityToolkit.WinUI.Controls.ContentAlignment.Left);
                    type.AddEnumValue("Vertical", CommunityToolkit.WinUI.Controls.ContentAlignment.Vertical);
                    xamlType = type;

                    break;
                }
                case 102:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_102_Lightbulb;
                    type.StaticInitializer = StaticInitializer_102_Lightbulb;
                    xamlType = type;

                    break;
                }
                case 103:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_103_ArrowOutSquare;
                    type.StaticInitializer = StaticInitializer_103_ArrowOutSquare;
                    xamlType = type;

                    break;
                }
                case 104:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_104_TroubleshootingShellView;
                    type.StaticInitializer = StaticInitializer_104_TroubleshootingShellView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 105:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase`1<MivoRa.Client.Core.Services.Activation.ITroubleshootingWindowActivator>"));
                    type.StaticInitializer = StaticInitializer_105_TroubleshootingShellViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 106:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ShellViewModelBase"));
                    type.StaticInitializer = StaticInitializer_106_ShellViewModelBase;
                    xamlType = type;

                    break;
                }
                case 107:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Controls.Custom.BaseWindow"));
                    type.Activator = Activate_107_TroubleshootingWindow;
                    type.StaticInitializer = StaticInitializer_107_TroubleshootingWindow;
                    type.SetContentPropertyName("WinUIEx.WindowEx.WindowContent");
                    type.AddMemberName("WindowActivator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 108:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.DialogActivatorBase`1<MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingWindow>"));
                    type.StaticInitializer = StaticInitializer_108_TroubleshootingWindowActivator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 109:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.WindowActivatorBase`1<MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingWindow>"));
                    type.StaticInitializer = StaticInitializer_109_DialogActivatorBase;
                    xamlType = type;

                    break;
                }
                case 110:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.WindowHostActivatorBase`1<MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingWindow>"));
                    type.StaticInitializer = StaticInitializer_110_WindowActivatorBase;
                    xamlType = type;

                    break;
                }
                case 111:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Activation.Bases.ActivatorBase`1<MivoRa.Client.UI.Dialogs.Troubleshooting.TroubleshootingWindow>"));
                    type.StaticInitializer = StaticInitializer_111_WindowHostActivatorBase;
                    xamlType = type;

                    break;
                }
                case 112:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_112_ActivatorBase;
                    xamlType = type;

                    break;
                }
                case 113:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    type.Activator = Activate_113_InfoBar;
                    type.StaticInitializer = StaticInitializer_113_InfoBar;
                    type.SetContentPropertyName("Microsoft.UI.Xaml.Controls.InfoBar.Content");
                    type.AddMemberName("Content");
                    type.AddMemberName("Title");
                    type.AddMemberName("CloseButtonCommand");
                    type.AddMemberName("IsOpen");
                    type.AddMemberName("Message");
                    type.AddMemberName("Severity");
                    type.AddMemberName("ActionButton");
                    type.AddMemberName("CloseButtonCommandParameter");
                    type.AddMemberName("CloseButtonStyle");
                    type.AddMemberName("ContentTemplate");
                    type.AddMemberName("IconSource");
                    type.AddMemberName("IsClosable");
                    type.AddMemberName("IsIconVisible");
                    type.AddMemberName("TemplateSettings");
                    xamlType = type;

                    break;
                }
                case 114:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, null);
                    type.StaticInitializer = StaticInitializer_114_ICommand;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 115:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_115_InfoBarSeverity;
                    type.AddEnumValue("Informational", Microsoft.UI.Xaml.Controls.InfoBarSeverity.Informational);
                    type.AddEnumValue("Success", Microsoft.UI.Xaml.Controls.InfoBarSeverity.Success);
                    type.AddEnumValue("Warning", Microsoft.UI.Xaml.Controls.InfoBarSeverity.Warning);
                    type.AddEnumValue("Error", Microsoft.UI.Xaml.Controls.InfoBarSeverity.Error);
                    xamlType = type;

                    break;
                }
                case 116:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 117:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    type.StaticInitializer = StaticInitializer_117_InfoBarTemplateSettings;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 118:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 119:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_119_LoginPageView;
                    type.StaticInitializer = StaticInitializer_119_LoginPageView;
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("Navigator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 120:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`2<MivoRa.Client.Core.Services.Navigation.IMainWindowViewNavigator, MivoRa.Client.Core.Services.Navigation.ILoginViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_120_LoginPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 121:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.IMainWindowViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_121_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 122:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_122_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 123:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase"));
                    type.StaticInitializer = StaticInitializer_123_LoginViewNavigator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 124:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.Activator = Activate_124_FieldValidation;
                    type.StaticInitializer = StaticInitializer_124_FieldValidation;
                    type.AddMemberName("ErrorMessage");
                    type.AddMemberName("HasErrors");
                    type.AddMemberName("ValidationPropertyName");
                    type.AddMemberName("Errors");
                    type.AddMemberName("ErrorTemplate");
                    type.AddMemberName("ValidationProvider");
                    xamlType = type;

                    break;
                }
                case 125:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, null);
                    type.StaticInitializer = StaticInitializer_125_IEnumerable;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 126:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, null);
                    type.StaticInitializer = StaticInitializer_126_INotifyDataErrorInfo;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 127:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    type.Activator = Activate_127_ProgressRing;
                    type.StaticInitializer = StaticInitializer_127_ProgressRing;
                    type.AddMemberName("IsActive");
                    type.AddMemberName("IsIndeterminate");
                    type.AddMemberName("Maximum");
                    type.AddMemberName("Minimum");
                    type.AddMemberName("TemplateSettings");
                    type.AddMemberName("Value");
                    xamlType = type;

                    break;
                }
                case 128:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    type.StaticInitializer = StaticInitializer_128_ProgressRingTemplateSettings;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 129:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_129_ArrowLeft;
                    type.StaticInitializer = StaticInitializer_129_ArrowLeft;
                    xamlType = type;

                    break;
                }
                case 130:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_130_SignInCodePageView;
                    type.StaticInitializer = StaticInitializer_130_SignInCodePageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 131:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Login.Bases.LoginPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_131_SignInCodePageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 132:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.ILoginViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_132_LoginPageViewModelBase;
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 133:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_133_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 134:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_134_SignInPageView;
                    type.StaticInitializer = StaticInitializer_134_SignInPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 135:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Login.Bases.LoginPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_135_SignInPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 136:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_136_ThreeDotsVertical;
                    type.StaticInitializer = StaticInitializer_136_ThreeDotsVertical;
                    xamlType = type;

                    break;
                }
                case 137:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_137_ArrowOutFromRectangle;
                    type.StaticInitializer = StaticInitializer_137_ArrowOutFromRectangle;
                    xamlType = type;

                    break;
                }
                case 138:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_138_CogWheel;
                    type.StaticInitializer = StaticInitializer_138_CogWheel;
                    xamlType = type;

                    break;
                }
                case 139:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_139_User;
                    type.StaticInitializer = StaticInitializer_139_User;
                    xamlType = type;

                    break;
                }
                case 140:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_140_QuestionCircle;
                    type.StaticInitializer = StaticInitializer_140_QuestionCircle;
                    xamlType = type;

                    break;
                }
                case 141:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_141_ArrowsRotate;
                    type.StaticInitializer = StaticInitializer_141_ArrowsRotate;
                    xamlType = type;

                    break;
                }
                case 142:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Grid"));
                    type.Activator = Activate_142_UniformGrid;
                    type.StaticInitializer = StaticInitializer_142_UniformGrid;
                    type.AddMemberName("Columns");
                    type.AddMemberName("FirstColumn");
                    type.AddMemberName("Orientation");
                    type.AddMemberName("Rows");
                    type.AddMemberName("AutoLayout");
                    xamlType = type;

                    break;
                }
                case 143:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 144:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 145:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 146:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 147:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    type.SetBoxedType(GetXamlTypeByName("Boolean"));
                    type.BoxInstance = type.BoxType<bool>;
                    type.StaticInitializer = StaticInitializer_147_Nullable;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 148:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 149:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_149_DefaultConnectionSelectorView;
                    type.StaticInitializer = StaticInitializer_149_DefaultConnectionSelectorView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 150:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_150_DefaultConnectionSelectorViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 151:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    type.Activator = Activate_151_ComplexCountryFlag;
                    type.StaticInitializer = StaticInitializer_151_ComplexCountryFlag;
                    type.AddMemberName("ExitCountryCode");
                    type.AddMemberName("IsCompact");
                    type.AddMemberName("MainFlagType");
                    type.AddMemberName("EntryCountryCode");
                    type.AddMemberName("IsSecureCore");
                    xamlType = type;

                    break;
                }
                case 152:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_152_ChevronDownFilled;
                    type.StaticInitializer = StaticInitializer_152_ChevronDownFilled;
                    xamlType = type;

                    break;
                }
                case 153:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Button"));
                    type.Activator = Activate_153_DetailRowButton;
                    type.StaticInitializer = StaticInitializer_153_DetailRowButton;
                    type.AddMemberName("Header");
                    xamlType = type;

                    break;
                }
                case 154:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_154_SpeedFlyoutView;
                    type.StaticInitializer = StaticInitializer_154_SpeedFlyoutView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 155:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_155_SpeedFlyoutViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 156:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_156_SpeedChartComponentView;
                    type.StaticInitializer = StaticInitializer_156_SpeedChartComponentView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 157:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_157_SpeedChartComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 158:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_158_VolumeFlyoutView;
                    type.StaticInitializer = StaticInitializer_158_VolumeFlyoutView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 159:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_159_VolumeFlyoutViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 160:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_160_ConnectionDetailsPageView;
                    type.StaticInitializer = StaticInitializer_160_ConnectionDetailsPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 161:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.IDetailsViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_161_ConnectionDetailsPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 162:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_162_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 163:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_163_SpeedChartControl;
                    type.StaticInitializer = StaticInitializer_163_SpeedChartControl;
                    type.AddMemberName("DownloadSpeedHistory");
                    type.AddMemberName("LowerBound");
                    type.AddMemberName("Midpoint");
                    type.AddMemberName("UploadSpeedHistory");
                    type.AddMemberName("UpperBound");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 164:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, null);
                    type.StaticInitializer = StaticInitializer_164_IReadOnlyList;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 165:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_165_ArrowUpLine;
                    type.StaticInitializer = StaticInitializer_165_ArrowUpLine;
                    xamlType = type;

                    break;
                }
                case 166:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_166_ArrowDownLine;
                    type.StaticInitializer = StaticInitializer_166_ArrowDownLine;
                    xamlType = type;

                    break;
                }
                case 167:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_167_DetailsComponentView;
                    type.StaticInitializer = StaticInitializer_167_DetailsComponentView;
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("Navigator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 168:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.HostViewModelBase`1<MivoRa.Client.Core.Services.Navigation.IDetailsViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_168_DetailsComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 169:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_169_HostViewModelBase;
                    xamlType = type;

                    break;
                }
                case 170:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase"));
                    type.StaticInitializer = StaticInitializer_170_DetailsViewNavigator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 171:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.HyperlinkButton"));
                    type.Activator = Activate_171_IllustratedHyperlinkButton;
                    type.StaticInitializer = StaticInitializer_171_IllustratedHyperlinkButton;
                    type.AddMemberName("IllustrationSource");
                    xamlType = type;

                    break;
                }
                case 172:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 173:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    type.StaticInitializer = StaticInitializer_173_Duration;
                    type.AddMemberName("HasTimeSpan");
                    type.AddMemberName("TimeSpan");
                    xamlType = type;

                    break;
                }
                case 174:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    type.StaticInitializer = StaticInitializer_174_TimeSpan;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 175:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_175_MapComponentView;
                    type.StaticInitializer = StaticInitializer_175_MapComponentView;
                    type.AddMemberName("BottomOffset");
                    type.AddMemberName("LeftOffset");
                    type.AddMemberName("RightOffset");
                    type.AddMemberName("TopOffset");
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 176:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_176_MapComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 177:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_177_SideWidgetsHostComponentView;
                    type.StaticInitializer = StaticInitializer_177_SideWidgetsHostComponentView;
                    type.AddMemberName("IsHomeDisplayed");
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 178:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ViewModelBase"));
                    type.StaticInitializer = StaticInitializer_178_SideWidgetsHostComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 179:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_179_UpdateComponent;
                    type.StaticInitializer = StaticInitializer_179_UpdateComponent;
                    type.AddMemberName("Title");
                    type.AddMemberName("Description");
                    type.AddMemberName("IsImageVisible");
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 180:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ViewModelBase"));
                    type.StaticInitializer = StaticInitializer_180_UpdateViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 181:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_181_HomeComponentView;
                    type.StaticInitializer = StaticInitializer_181_HomeComponentView;
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("SidebarWidth");
                    type.AddMemberName("WidgetsBarWidth");
                    type.AddMemberName("MapTopOffset");
                    type.AddMemberName("MapBottomOffset");
                    type.AddMemberName("IsHomeDisplayed");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 182:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_182_HomeComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 183:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_183_LockOpenFilled2;
                    type.StaticInitializer = StaticInitializer_183_LockOpenFilled2;
                    xamlType = type;

                    break;
                }
                case 184:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_184_LockFilled;
                    type.StaticInitializer = StaticInitializer_184_LockFilled;
                    xamlType = type;

                    break;
                }
                case 185:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_185_SidebarComponentView;
                    type.StaticInitializer = StaticInitializer_185_SidebarComponentView;
                    type.AddMemberName("IsSidebarExpanded");
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("Navigator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 186:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.HostViewModelBase`1<MivoRa.Client.Core.Services.Navigation.ISidebarViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_186_SidebarComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 187:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_187_HostViewModelBase;
                    xamlType = type;

                    break;
                }
                case 188:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase"));
                    type.StaticInitializer = StaticInitializer_188_SidebarViewNavigator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 189:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.WinUI.Controls.SizerBase"));
                    type.Activator = Activate_189_PropertySizer;
                    type.StaticInitializer = StaticInitializer_189_PropertySizer;
                    type.AddMemberName("Binding");
                    type.AddMemberName("Maximum");
                    type.AddMemberName("Minimum");
                    type.AddMemberName("IsDragInverted");
                    xamlType = type;

                    break;
                }
                case 190:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    type.StaticInitializer = StaticInitializer_190_SizerBase;
                    type.AddMemberName("Cursor");
                    type.AddMemberName("DragIncrement");
                    type.AddMemberName("KeyboardIncrement");
                    type.AddMemberName("Orientation");
                    type.AddMemberName("IsThumbVisible");
                    xamlType = type;

                    break;
                }
                case 191:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_191_InputSystemCursorShape;
                    type.AddEnumValue("Arrow", global::Microsoft.UI.Input.InputSystemCursorShape.Arrow);
                    type.AddEnumValue("Cross", global::Microsoft.UI.Input.InputSystemCursorShape.Cross);
                    type.AddEnumValue("Hand", global::Microsoft.UI.Input.InputSystemCursorShape.Hand);
                    type.AddEnumValue("Help", global::Microsoft.UI.Input.InputSystemCursorShape.Help);
                    type.AddEnumValue("IBeam", global::Microsoft.UI.Input.InputSystemCursorShape.IBeam);
                    type.AddEnumValue("SizeAll", global::Microsoft.UI.Input.InputSystemCursorShape.SizeAll);
                    type.AddEnumValue("SizeNortheastSouthwest", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNortheastSouthwest);
                    type.AddEnumValue("SizeNorthSouth", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNorthSouth);
                    type.AddEnumValue("SizeNorthwestSoutheast", global::Microsoft.UI.Input.InputSystemCursorShape.SizeNorthwestSoutheast);
                    type.AddEnumValue("SizeWestEast", global::Microsoft.UI.Input.InputSystemCursorShape.SizeWestEast);
                    type.AddEnumValue("UniversalNo", global::Microsoft.UI.Input.InputSystemCursorShape.UniversalNo);
                    type.AddEnumValue("UpArrow", global::Microsoft.UI.Input.InputSystemCursorShape.UpArrow);
                    type.AddEnumValue("Wait", global::Microsoft.UI.Input.InputSystemCursorShape.Wait);
                    type.AddEnumValue("Pin", global::Microsoft.UI.Input.InputSystemCursorShape.Pin);
                    type.AddEnumValue("Person", global::Microsoft.UI.Input.InputSystemCursorShape.Person);
                    type.AddEnumValue("AppStarting", global::Microsoft.UI.Input.InputSystemCursorShape.AppStarting);
                    xamlType = type;

                    break;
                }
                case 192:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_192_MainPageView;
                    type.StaticInitializer = StaticInitializer_192_MainPageView;
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("Navigator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 193:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`2<MivoRa.Client.Core.Services.Navigation.IMainWindowViewNavigator, MivoRa.Client.Core.Services.Navigation.IMainViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_193_MainPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 194:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.IMainWindowViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_194_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 195:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase"));
                    type.StaticInitializer = StaticInitializer_195_MainViewNavigator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 196:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_196_MapControl;
                    type.StaticInitializer = StaticInitializer_196_MapControl;
                    type.AddMemberName("Countries");
                    type.AddMemberName("CurrentCountry");
                    type.AddMemberName("ConnectCommand");
                    type.AddMemberName("IsConnected");
                    type.AddMemberName("IsConnecting");
                    type.AddMemberName("IsDisconnected");
                    type.AddMemberName("LeftOffset");
                    type.AddMemberName("TopOffset");
                    type.AddMemberName("RightOffset");
                    type.AddMemberName("BottomOffset");
                    type.AddMemberName("TitleBarHeight");
                    type.AddMemberName("ConnectPhrase");
                    xamlType = type;

                    break;
                }
                case 197:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_197_List;
                    type.CollectionAdd = VectorAdd_197_List;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 198:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.Activator = Activate_198_Country;
                    type.StaticInitializer = StaticInitializer_198_Country;
                    type.AddMemberName("Name");
                    type.AddMemberName("Code");
                    type.AddMemberName("Longitude");
                    type.AddMemberName("Latitude");
                    type.AddMemberName("IsUnderMaintenance");
                    xamlType = type;

                    break;
                }
                case 199:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_199_ChevronRight;
                    type.StaticInitializer = StaticInitializer_199_ChevronRight;
                    xamlType = type;

                    break;
                }
                case 200:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_200_NoServersPageView;
                    type.StaticInitializer = StaticInitializer_200_NoServersPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 201:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`2<MivoRa.Client.Core.Services.Navigation.IMainWindowViewNavigator, MivoRa.Client.Core.Services.Navigation.IMainViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_201_NoServersPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 202:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Controls.Custom.PageContentControl"));
                    type.Activator = Activate_202_SettingsPageContentControl;
                    type.StaticInitializer = StaticInitializer_202_SettingsPageContentControl;
                    type.AddMemberName("ApplyCommand");
                    type.AddMemberName("CloseCommand");
                    type.AddMemberName("StickyContent");
                    type.AddMemberName("ApplyCommandParameter");
                    type.AddMemberName("ApplyCommandText");
                    type.AddMemberName("CloseButtonText");
                    xamlType = type;

                    break;
                }
                case 203:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    type.Activator = Activate_203_PageContentControl;
                    type.StaticInitializer = StaticInitializer_203_PageContentControl;
                    type.AddMemberName("BackCommand");
                    type.AddMemberName("CanContentScroll");
                    type.AddMemberName("IsBackButtonVisible");
                    type.AddMemberName("PageHeader");
                    type.AddMemberName("PageHeaderFontSize");
                    type.AddMemberName("PageHeaderFontWeight");
                    type.AddMemberName("PageHeaderLineHeight");
                    type.AddMemberName("MaxContentWidth");
                    type.AddMemberName("IsCompact");
                    type.AddMemberName("BackCommandParameter");
                    type.AddMemberName("PageHeaderTemplate");
                    xamlType = type;

                    break;
                }
                case 204:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Controls.Custom.PageHeaderContentControl"));
                    type.Activator = Activate_204_SettingsPageHeaderContentControl;
                    type.StaticInitializer = StaticInitializer_204_SettingsPageHeaderContentControl;
                    xamlType = type;

                    break;
                }
                case 205:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("CommunityToolkit.WinUI.Controls.HeaderedContentControl"));
                    type.Activator = Activate_205_PageHeaderContentControl;
                    type.StaticInitializer = StaticInitializer_205_PageHeaderContentControl;
                    type.AddMemberName("Illustration");
                    xamlType = type;

                    break;
                }
                case 206:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    type.Activator = Activate_206_HeaderedContentControl;
                    type.StaticInitializer = StaticInitializer_206_HeaderedContentControl;
                    type.AddMemberName("Header");
                    type.AddMemberName("Orientation");
                    type.AddMemberName("HeaderTemplate");
                    xamlType = type;

                    break;
                }
                case 207:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                    type.Activator = Activate_207_ItemsRepeater;
                    type.StaticInitializer = StaticInitializer_207_ItemsRepeater;
                    type.SetContentPropertyName("Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemTemplate");
                    type.AddMemberName("ItemTemplate");
                    type.AddMemberName("ItemsSource");
                    type.AddMemberName("Background");
                    type.AddMemberName("HorizontalCacheLength");
                    type.AddMemberName("ItemTransitionProvider");
                    type.AddMemberName("ItemsSourceView");
                    type.AddMemberName("Layout");
                    type.AddMemberName("VerticalCacheLength");
                    xamlType = type;

                    break;
                }
                case 208:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_208_ItemCollectionTransitionProvider;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 209:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_209_ItemsSourceView;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 210:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    type.StaticInitializer = StaticInitializer_210_Layout;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 211:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    type.Activator = Activate_211_TagControl;
                    type.StaticInitializer = StaticInitializer_211_TagControl;
                    type.AddMemberName("Text");
                    type.AddMemberName("Icon");
                    xamlType = type;

                    break;
                }
                case 212:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_212_AboutPageView;
                    type.StaticInitializer = StaticInitializer_212_AboutPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 213:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.SettingsPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_213_AboutPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 214:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.ISettingsViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_214_SettingsPageViewModelBase;
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 215:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_215_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 216:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_216_LicensingPageView;
                    type.StaticInitializer = StaticInitializer_216_LicensingPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 217:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.SettingsPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_217_LicensingViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 218:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"));
                    type.Activator = Activate_218_SettingsExpander;
                    type.StaticInitializer = StaticInitializer_218_SettingsExpander;
                    type.SetContentPropertyName("CommunityToolkit.WinUI.Controls.SettingsExpander.Content");
                    type.AddMemberName("Content");
                    type.AddMemberName("Description");
                    type.AddMemberName("Header");
                    type.AddMemberName("IsExpanded");
                    type.AddMemberName("Items");
                    type.AddMemberName("ItemsSource");
                    type.AddMemberName("ItemTemplate");
                    type.AddMemberName("ItemContainerStyleSelector");
                    type.AddMemberName("HeaderIcon");
                    type.AddMemberName("ItemsHeader");
                    type.AddMemberName("ItemsFooter");
                    xamlType = type;

                    break;
                }
                case 219:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, null);
                    type.StaticInitializer = StaticInitializer_219_IList;
                    type.CollectionAdd = VectorAdd_219_IList;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 220:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 221:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_221_AutoStartupSettingsPageView;
                    type.StaticInitializer = StaticInitializer_221_AutoStartupSettingsPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 222:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.SettingsPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_222_AutoStartupSettingsPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 223:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_223_UserDetailsComponent;
                    type.StaticInitializer = StaticInitializer_223_UserDetailsComponent;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 224:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_224_UserDetailsComponentViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 225:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    type.Activator = Activate_225_SettingsSectionControl;
                    type.StaticInitializer = StaticInitializer_225_SettingsSectionControl;
                    type.AddMemberName("Title");
                    xamlType = type;

                    break;
                }
                case 226:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_226_BrandMivoRa;
                    type.StaticInitializer = StaticInitializer_226_BrandMivoRa;
                    xamlType = type;

                    break;
                }
                case 227:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_227_Code;
                    type.StaticInitializer = StaticInitializer_227_Code;
                    xamlType = type;

                    break;
                }
                case 228:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_228_LifeRing;
                    type.StaticInitializer = StaticInitializer_228_LifeRing;
                    xamlType = type;

                    break;
                }
                case 229:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_229_KeySkeleton;
                    type.StaticInitializer = StaticInitializer_229_KeySkeleton;
                    xamlType = type;

                    break;
                }
                case 230:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_230_Language;
                    type.StaticInitializer = StaticInitializer_230_Language;
                    xamlType = type;

                    break;
                }
                case 231:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_231_Bell;
                    type.StaticInitializer = StaticInitializer_231_Bell;
                    xamlType = type;

                    break;
                }
                case 232:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_232_PowerOff;
                    type.StaticInitializer = StaticInitializer_232_PowerOff;
                    xamlType = type;

                    break;
                }
                case 233:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_233_CommonSettingsPageView;
                    type.StaticInitializer = StaticInitializer_233_CommonSettingsPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 234:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.SettingsPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_234_CommonSettingsPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 235:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_235_FileArrowOut;
                    type.StaticInitializer = StaticInitializer_235_FileArrowOut;
                    xamlType = type;

                    break;
                }
                case 236:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_236_DebugLogsPageView;
                    type.StaticInitializer = StaticInitializer_236_DebugLogsPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 237:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.SettingsPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_237_DebugLogsPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 238:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_238_UserCircle;
                    type.StaticInitializer = StaticInitializer_238_UserCircle;
                    xamlType = type;

                    break;
                }
                case 239:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_239_CrossBig;
                    type.StaticInitializer = StaticInitializer_239_CrossBig;
                    xamlType = type;

                    break;
                }
                case 240:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_240_SettingsPageView;
                    type.StaticInitializer = StaticInitializer_240_SettingsPageView;
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("Navigator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 241:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`2<MivoRa.Client.Core.Services.Navigation.IMainViewNavigator, MivoRa.Client.Core.Services.Navigation.ISettingsViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_241_SettingsPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 242:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.IMainViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_242_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 243:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_243_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 244:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase"));
                    type.StaticInitializer = StaticInitializer_244_SettingsViewNavigator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 245:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Button"));
                    type.Activator = Activate_245_WidgetButton;
                    type.StaticInitializer = StaticInitializer_245_WidgetButton;
                    type.AddMemberName("Text");
                    type.AddMemberName("IsActive");
                    type.AddMemberName("OnHoverFlyout");
                    xamlType = type;

                    break;
                }
                case 246:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 247:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_247_SettingsWidgetView;
                    type.StaticInitializer = StaticInitializer_247_SettingsWidgetView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 248:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.Widgets.Bases.SideWidgetViewModelBase"));
                    type.StaticInitializer = StaticInitializer_248_SettingsWidgetViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 249:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.Widgets.Bases.WidgetViewModelBase"));
                    type.StaticInitializer = StaticInitializer_249_SideWidgetViewModelBase;
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 250:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_250_WidgetViewModelBase;
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 251:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.DataTemplateSelector"));
                    type.Activator = Activate_251_ConnectionItemTemplateSelector;
                    type.StaticInitializer = StaticInitializer_251_ConnectionItemTemplateSelector;
                    type.AddMemberName("CountryLocationItemTemplate");
                    type.AddMemberName("GenericCountryLocationItemTemplate");
                    type.AddMemberName("RecentConnectionItemTemplate");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 252:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Controls.Bases.DualConnectionRowButtonBase"));
                    type.Activator = Activate_252_DualConnectionRowButton;
                    type.StaticInitializer = StaticInitializer_252_DualConnectionRowButton;
                    type.AddMemberName("SecondaryCommandFlyout");
                    type.AddMemberName("SecondaryCommand");
                    type.AddMemberName("SecondaryCommandParameter");
                    xamlType = type;

                    break;
                }
                case 253:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"));
                    type.StaticInitializer = StaticInitializer_253_DualConnectionRowButtonBase;
                    xamlType = type;

                    break;
                }
                case 254:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Controls.Bases.ConnectionRowButtonBase"));
                    type.Activator = Activate_254_ConnectionRowButton;
                    type.StaticInitializer = StaticInitializer_254_ConnectionRowButton;
                    type.AddMemberName("ActionLabel");
                    type.AddMemberName("Description");
                    type.AddMemberName("IsDescriptionVisible");
                    xamlType = type;

                    break;
                }
                case 255:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Button"));
                    type.StaticInitializer = StaticInitializer_255_ConnectionRowButtonBase;
                    type.AddMemberName("Header");
                    type.AddMemberName("IsActiveConnection");
                    type.AddMemberName("Icon");
                    type.AddMemberName("IsUnderMaintenance");
                    type.AddMemberName("IsRestricted");
                    type.AddMemberName("SupportsP2P");
                    type.AddMemberName("SupportsTor");
                    type.AddMemberName("P2PLabel");
                    type.AddMemberName("TorLabel");
                    xamlType = type;

                    break;
                }
                case 256:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_256_TrashCross;
                    type.StaticInitializer = StaticInitializer_256_TrashCross;
                    xamlType = type;

                    break;
                }
                case 257:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_257_PinSlashFilled;
                    type.StaticInitializer = StaticInitializer_257_PinSlashFilled;
                    xamlType = type;

                    break;
                }
                case 258:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_258_PinFilled;
                    type.StaticInitializer = StaticInitializer_258_PinFilled;
                    xamlType = type;

                    break;
                }
                case 259:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"));
                    type.Activator = Activate_259_ConnectionItemsControl;
                    type.StaticInitializer = StaticInitializer_259_ConnectionItemsControl;
                    type.AddMemberName("ItemsSource");
                    type.AddMemberName("ScrollBarVisibility");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 260:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 261:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_261_ConnectionsPageView;
                    type.StaticInitializer = StaticInitializer_261_ConnectionsPageView;
                    type.AddMemberName("ViewModel");
                    type.AddMemberName("Navigator");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 262:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`2<MivoRa.Client.Core.Services.Navigation.ISidebarViewNavigator, MivoRa.Client.Core.Services.Navigation.IConnectionsViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_262_ConnectionsPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 263:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.ISidebarViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_263_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 264:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_264_PageViewModelBase;
                    xamlType = type;

                    break;
                }
                case 265:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Services.Navigation.Bases.ViewNavigatorBase"));
                    type.StaticInitializer = StaticInitializer_265_ConnectionsViewNavigator;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 266:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_266_CountriesPageView;
                    type.StaticInitializer = StaticInitializer_266_CountriesPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 267:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.Sidebar.Connections.Bases.ViewModels.ConnectionPageViewModelBase"));
                    type.StaticInitializer = StaticInitializer_267_CountriesPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 268:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_268_Earth;
                    type.StaticInitializer = StaticInitializer_268_Earth;
                    xamlType = type;

                    break;
                }
                case 269:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"));
                    type.Activator = Activate_269_SearchResultsPageView;
                    type.StaticInitializer = StaticInitializer_269_SearchResultsPageView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 270:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.UI.Main.Sidebar.Bases.ConnectionListViewModelBase`1<MivoRa.Client.Core.Services.Navigation.ISidebarViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_270_SearchResultsPageViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 271:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.PageViewModelBase`1<MivoRa.Client.Core.Services.Navigation.ISidebarViewNavigator>"));
                    type.StaticInitializer = StaticInitializer_271_ConnectionListViewModelBase;
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 272:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.TextBox"));
                    type.Activator = Activate_272_SearchTextBox;
                    type.StaticInitializer = StaticInitializer_272_SearchTextBox;
                    type.AddMemberName("BackCommand");
                    xamlType = type;

                    break;
                }
                case 273:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 274:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_274_Magnifier;
                    type.StaticInitializer = StaticInitializer_274_Magnifier;
                    xamlType = type;

                    break;
                }
                case 275:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.DataTemplateSelector"));
                    type.Activator = Activate_275_SideWidgetItemTemplateSelector;
                    type.StaticInitializer = StaticInitializer_275_SideWidgetItemTemplateSelector;
                    type.AddMemberName("DefaultWidgetTemplate");
                    type.AddMemberName("SettingsWidgetTemplate");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 276:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    type.Activator = Activate_276_MessageContentDialog;
                    type.StaticInitializer = StaticInitializer_276_MessageContentDialog;
                    type.AddMemberName("IsLoading");
                    type.AddMemberName("IsVerticalLayout");
                    xamlType = type;

                    break;
                }
                case 277:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 278:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Controls.Custom.MessageContentDialog"));
                    type.Activator = Activate_278_OutdatedClientOverlayView;
                    type.StaticInitializer = StaticInitializer_278_OutdatedClientOverlayView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 279:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.OverlayViewModelBase`1<MivoRa.Client.Core.Services.Activation.IMainWindowOverlayActivator>"));
                    type.StaticInitializer = StaticInitializer_279_OutdatedClientOverlayViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 280:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.OverlayViewModelBase"));
                    type.StaticInitializer = StaticInitializer_280_OverlayViewModelBase;
                    xamlType = type;

                    break;
                }
                case 281:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.ActivatableViewModelBase"));
                    type.StaticInitializer = StaticInitializer_281_OverlayViewModelBase;
                    xamlType = type;

                    break;
                }
                case 282:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Common.UI.Assets.Icons.Base.CustomPathIcon"));
                    type.Activator = Activate_282_LockCheckFilled;
                    type.StaticInitializer = StaticInitializer_282_LockCheckFilled;
                    xamlType = type;

                    break;
                }
                case 283:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"));
                    type.Activator = Activate_283_WelcomeOverlayView;
                    type.StaticInitializer = StaticInitializer_283_WelcomeOverlayView;
                    type.AddMemberName("ViewModel");
                    type.SetIsLocalType();
                    xamlType = type;

                    break;
                }
                case 284:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("MivoRa.Client.Core.Bases.ViewModels.OverlayViewModelBase`1<MivoRa.Client.Core.Services.Activation.IMainWindowOverlayActivator>"));
                    type.StaticInitializer = StaticInitializer_284_WelcomeOverlayViewModel;
                    type.SetIsLocalType();
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 285:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"));
                    type.Activator = Activate_285_TaskbarIcon;
                    type.StaticInitializer = StaticInitializer_285_TaskbarIcon;
                    type.AddMemberName("ContextMenuMode");
                    type.AddMemberName("DoubleClickCommand");
                    type.AddMemberName("IconSource");
                    type.AddMemberName("Id");
                    type.AddMemberName("LeftClickCommand");
                    type.AddMemberName("ToolTipText");
                    type.AddMemberName("IsCreated");
                    type.AddMemberName("IsDisposed");
                    type.AddMemberName("SupportsCustomToolTips");
                    type.AddMemberName("NoLeftClickDelay");
                    type.AddMemberName("DoubleClickCommandParameter");
                    type.AddMemberName("LeftClickCommandParameter");
                    type.AddMemberName("RightClickCommand");
                    type.AddMemberName("RightClickCommandParameter");
                    type.AddMemberName("MiddleClickCommand");
                    type.AddMemberName("MiddleClickCommandParameter");
                    type.AddMemberName("MenuActivation");
                    type.AddMemberName("PopupActivation");
                    type.AddMemberName("TrayPopup");
                    type.AddMemberName("TrayPopupResolved");
                    type.AddMemberName("PopupPlacement");
                    type.AddMemberName("PopupOffset");
                    type.AddMemberName("CustomName");
                    type.AddMemberName("Icon");
                    type.AddMemberName("TrayToolTip");
                    type.AddMemberName("TrayToolTipResolved");
                    type.AddMemberName("ParentTaskbarIcon");
                    xamlType = type;

                    break;
                }
                case 286:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_286_ContextMenuMode;
                    type.AddEnumValue("PopupMenu", H.NotifyIcon.ContextMenuMode.PopupMenu);
                    type.AddEnumValue("SecondWindow", H.NotifyIcon.ContextMenuMode.SecondWindow);
                    type.AddEnumValue("ActiveWindow", H.NotifyIcon.ContextMenuMode.ActiveWindow);
                    xamlType = type;

                    break;
                }
                case 287:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.ValueType"));
                    type.StaticInitializer = StaticInitializer_287_Guid;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 288:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.Enum"));
                    type.StaticInitializer = StaticInitializer_288_PopupActivationMode;
                    type.AddEnumValue("LeftClick", H.NotifyIcon.Core.PopupActivationMode.LeftClick);
                    type.AddEnumValue("RightClick", H.NotifyIcon.Core.PopupActivationMode.RightClick);
                    type.AddEnumValue("DoubleClick", H.NotifyIcon.Core.PopupActivationMode.DoubleClick);
                    type.AddEnumValue("LeftOrRightClick", H.NotifyIcon.Core.PopupActivationMode.LeftOrRightClick);
                    type.AddEnumValue("LeftOrDoubleClick", H.NotifyIcon.Core.PopupActivationMode.LeftOrDoubleClick);
                    type.AddEnumValue("MiddleClick", H.NotifyIcon.Core.PopupActivationMode.MiddleClick);
                    type.AddEnumValue("All", H.NotifyIcon.Core.PopupActivationMode.All);
                    type.AddEnumValue("None", H.NotifyIcon.Core.PopupActivationMode.None);
                    xamlType = type;

                    break;
                }
                case 289:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 290:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 291:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("System.MarshalByRefObject"));
                    type.StaticInitializer = StaticInitializer_291_Icon;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
                case 292:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Object"));
                    type.StaticInitializer = StaticInitializer_292_MarshalByRefObject;
                    xamlType = type;

                    break;
                }
                case 293:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlSystemBaseType(typeName, userType);
                    xamlType = type;

                    break;
                }
                case 294:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"));
                    type.Activator = Activate_294_TreeViewNode;
                    type.StaticInitializer = StaticInitializer_294_TreeViewNode;
                    type.AddMemberName("Children");
                    type.AddMemberName("Content");
                    type.AddMemberName("Depth");
                    type.AddMemberName("HasChildren");
                    type.AddMemberName("HasUnrealizedChildren");
                    type.AddMemberName("IsExpanded");
                    type.AddMemberName("Parent");
                    type.SetIsBindable();
                    xamlType = type;

                    break;
                }
                case 295:
                {
                    var type = new global::Microsoft.UI.Xaml.Markup.XamlUserType(this, typeName, userType, null);
                    type.StaticInitializer = StaticInitializer_295_IList;
                    type.CollectionAdd = VectorAdd_295_IList;
                    type.SetIsReturnTypeStub();
                    xamlType = type;

                    break;
                }
            }

            return xamlType;
        }
    }
}

#pragma warning restore 1591
