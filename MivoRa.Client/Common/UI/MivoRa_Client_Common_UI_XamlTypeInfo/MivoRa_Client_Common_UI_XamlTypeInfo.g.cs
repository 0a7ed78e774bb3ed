#pragma warning disable 1591, 612, 618, 114
namespace MivoRa.Client.Common.UI.MivoRa_Client_Common_UI_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private void set_240_Expander_HeaderTemplateSelector(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.Expander)instance).HeaderTemplateSelector = (global::Microsoft.UI.Xaml.Controls.DataTemplateSelector)Value;
        }
        private object get_241_Expander_TemplateSettings(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.Expander)instance).TemplateSettings;
        }
        private object get_242_ServerLoad_Load(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ServerLoad)instance).Load;
        }
        private void set_242_ServerLoad_Load(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ServerLoad)instance).Load = (global::System.Double)Value;
        }
        private object get_243_ServerLoad_LowToMediumThreshold(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ServerLoad)instance).LowToMediumThreshold;
        }
        private void set_243_ServerLoad_LowToMediumThreshold(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ServerLoad)instance).LowToMediumThreshold = (global::System.Double)Value;
        }
        private object get_244_ServerLoad_MediumToHighTreshold(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ServerLoad)instance).MediumToHighTreshold;
        }
        private void set_244_ServerLoad_MediumToHighTreshold(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ServerLoad)instance).MediumToHighTreshold = (global::System.Double)Value;
        }
        private object get_245_ServerLoad_IsTextVisible(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ServerLoad)instance).IsTextVisible;
        }
        private void set_245_ServerLoad_IsTextVisible(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ServerLoad)instance).IsTextVisible = (global::System.Boolean)Value;
        }
        private object get_246_TagControl_Text(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.TagControl)instance).Text;
        }
        private void set_246_TagControl_Text(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.TagControl)instance).Text = (global::System.String)Value;
        }
        private object get_247_TagControl_Icon(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.TagControl)instance).Icon;
        }
        private void set_247_TagControl_Icon(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.TagControl)instance).Icon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value;
        }
        private object get_248_DetailRowButton_Header(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DetailRowButton)instance).Header;
        }
        private void set_248_DetailRowButton_Header(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DetailRowButton)instance).Header = (global::System.Object)Value;
        }
        private object get_249_DimmableImage_IsDimmed(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DimmableImage)instance).IsDimmed;
        }
        private void set_249_DimmableImage_IsDimmed(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DimmableImage)instance).IsDimmed = (global::System.Boolean)Value;
        }
        private object get_250_DimmableImage_IconSource(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DimmableImage)instance).IconSource;
        }
        private void set_250_DimmableImage_IconSource(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DimmableImage)instance).IconSource = (global::Microsoft.UI.Xaml.Media.ImageSource)Value;
        }
        private object get_251_DualCommandsRow_SecondaryCommandFlyout(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRow)instance).SecondaryCommandFlyout;
        }
        private void set_251_DualCommandsRow_SecondaryCommandFlyout(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRow)instance).SecondaryCommandFlyout = (global::Microsoft.UI.Xaml.Controls.Primitives.FlyoutBase)Value;
        }
        private object get_252_DualCommandsRow_SecondaryCommand(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRow)instance).SecondaryCommand;
        }
        private void set_252_DualCommandsRow_SecondaryCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRow)instance).SecondaryCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_253_DualCommandsRow_SecondaryCommandParameter(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRow)instance).SecondaryCommandParameter;
        }
        private void set_253_DualCommandsRow_SecondaryCommandParameter(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRow)instance).SecondaryCommandParameter = (global::System.Object)Value;
        }
        private object get_254_DualCommandsRowBase_IsContentEnabled(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).IsContentEnabled;
        }
        private void set_254_DualCommandsRowBase_IsContentEnabled(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).IsContentEnabled = (global::System.Boolean)Value;
        }
        private object get_255_DualCommandsRowBase_PrimaryCommandContent(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandContent;
        }
        private void set_255_DualCommandsRowBase_PrimaryCommandContent(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandContent = (global::System.Object)Value;
        }
        private object get_256_DualCommandsRowBase_PrimaryCommandContentTemplate(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandContentTemplate;
        }
        private void set_256_DualCommandsRowBase_PrimaryCommandContentTemplate(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandContentTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_257_DualCommandsRowBase_PrimaryCommandContentTemplateSelector(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandContentTemplateSelector;
        }
        private void set_257_DualCommandsRowBase_PrimaryCommandContentTemplateSelector(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandContentTemplateSelector = (global::Microsoft.UI.Xaml.Controls.DataTemplateSelector)Value;
        }
        private object get_258_DualCommandsRowBase_PrimaryCommand(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommand;
        }
        private void set_258_DualCommandsRowBase_PrimaryCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_259_DualCommandsRowBase_PrimaryCommandParameter(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandParameter;
        }
        private void set_259_DualCommandsRowBase_PrimaryCommandParameter(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandParameter = (global::System.Object)Value;
        }
        private object get_260_DualCommandsRowBase_PrimaryCommandToolTip(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandToolTip;
        }
        private void set_260_DualCommandsRowBase_PrimaryCommandToolTip(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandToolTip = (global::System.Object)Value;
        }
        private object get_261_DualCommandsRowBase_PrimaryCommandAutomationId(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandAutomationId;
        }
        private void set_261_DualCommandsRowBase_PrimaryCommandAutomationId(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandAutomationId = (global::System.String)Value;
        }
        private object get_262_DualCommandsRowBase_PrimaryCommandAutomationName(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandAutomationName;
        }
        private void set_262_DualCommandsRowBase_PrimaryCommandAutomationName(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).PrimaryCommandAutomationName = (global::System.String)Value;
        }
        private object get_263_DualCommandsRowBase_SecondaryCommandText(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandText;
        }
        private void set_263_DualCommandsRowBase_SecondaryCommandText(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandText = (global::System.String)Value;
        }
        private object get_264_DualCommandsRowBase_SecondaryCommandIcon(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandIcon;
        }
        private void set_264_DualCommandsRowBase_SecondaryCommandIcon(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandIcon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value;
        }
        private object get_265_DualCommandsRowBase_SecondaryCommandToolTip(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandToolTip;
        }
        private void set_265_DualCommandsRowBase_SecondaryCommandToolTip(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandToolTip = (global::System.Object)Value;
        }
        private object get_266_DualCommandsRowBase_SecondaryCommandAutomationId(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandAutomationId;
        }
        private void set_266_DualCommandsRowBase_SecondaryCommandAutomationId(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandAutomationId = (global::System.String)Value;
        }
        private object get_267_DualCommandsRowBase_SecondaryCommandAutomationName(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandAutomationName;
        }
        private void set_267_DualCommandsRowBase_SecondaryCommandAutomationName(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.DualCommandsRowBase)instance).SecondaryCommandAutomationName = (global::System.String)Value;
        }
        private object get_268_ActivatableMenuFlyoutItem_IconWidth(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ActivatableMenuFlyoutItem)instance).IconWidth;
        }
        private void set_268_ActivatableMenuFlyoutItem_IconWidth(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ActivatableMenuFlyoutItem)instance).IconWidth = (global::System.Double)Value;
        }
        private object get_269_ActivatableMenuFlyoutItem_IconHeight(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ActivatableMenuFlyoutItem)instance).IconHeight;
        }
        private void set_269_ActivatableMenuFlyoutItem_IconHeight(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ActivatableMenuFlyoutItem)instance).IconHeight = (global::System.Double)Value;
        }
        private object get_270_ActivatableMenuFlyoutItem_IsActive(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ActivatableMenuFlyoutItem)instance).IsActive;
        }
        private void set_270_ActivatableMenuFlyoutItem_IsActive(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ActivatableMenuFlyoutItem)instance).IsActive = (global::System.Boolean)Value;
        }
        private object get_271_ProgressHyperlinkButton_IsProgressActive(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.ProgressHyperlinkButton)instance).IsProgressActive;
        }
        private void set_271_ProgressHyperlinkButton_IsProgressActive(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.ProgressHyperlinkButton)instance).IsProgressActive = (global::System.Boolean)Value;
        }
        private object get_272_IllustratedHyperlinkButton_IllustrationSource(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.IllustratedHyperlinkButton)instance).IllustrationSource;
        }
        private void set_272_IllustratedHyperlinkButton_IllustrationSource(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.IllustratedHyperlinkButton)instance).IllustrationSource = (global::Microsoft.UI.Xaml.Media.ImageSource)Value;
        }
        private object get_273_InfoBanner_IllustrationSource(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).IllustrationSource;
        }
        private void set_273_InfoBanner_IllustrationSource(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).IllustrationSource = (global::Microsoft.UI.Xaml.Media.ImageSource)Value;
        }
        private object get_274_InfoBanner_Description(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).Description;
        }
        private void set_274_InfoBanner_Description(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).Description = (global::System.String)Value;
        }
        private object get_275_InfoBanner_DismissCommand(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).DismissCommand;
        }
        private void set_275_InfoBanner_DismissCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).DismissCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_276_InfoBanner_DismissButtonText(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).DismissButtonText;
        }
        private void set_276_InfoBanner_DismissButtonText(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).DismissButtonText = (global::System.String)Value;
        }
        private object get_277_InfoBanner_IsDismissButtonVisible(object instance)
        {
            return ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).IsDismissButtonVisible;
        }
        private void set_277_InfoBanner_IsDismissButtonVisible(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.InfoBanner)instance).IsDismissButtonVisible = (global::System.Boolean)Value;
        }
        private object get_278_InfoBar_Content(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Content;
        }
        private void set_278_InfoBar_Content(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Content = (global::System.Object)Value;
        }
        private object get_279_InfoBar_CloseButtonStyle(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonStyle;
        }
        private void set_279_InfoBar_CloseButtonStyle(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonStyle = (global::Microsoft.UI.Xaml.Style)Value;
        }
        private object get_280_InfoBar_ActionButton(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).ActionButton;
        }
        private void set_280_InfoBar_ActionButton(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).ActionButton = (global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)Value;
        }
        private object get_281_InfoBar_CloseButtonCommand(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonCommand;
        }
        private void set_281_InfoBar_CloseButtonCommand(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonCommand = (global::System.Windows.Input.ICommand)Value;
        }
        private object get_282_InfoBar_CloseButtonCommandParameter(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonCommandParameter;
        }
        private void set_282_InfoBar_CloseButtonCommandParameter(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonCommandParameter = (global::System.Object)Value;
        }
        private object get_283_InfoBar_ContentTemplate(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).ContentTemplate;
        }
        private void set_283_InfoBar_ContentTemplate(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).ContentTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }
        private object get_284_InfoBar_IconSource(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IconSource;
        }
        private void set_284_InfoBar_IconSource(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IconSource = (global::Microsoft.UI.Xaml.Controls.IconSource)Value;
        }
        private object get_285_InfoBar_IsClosable(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsClosable;
        }
        private void set_285_InfoBar_IsClosable(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsClosable = (global::System.Boolean)Value;
        }
        private object get_286_InfoBar_IsIconVisible(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsIconVisible;
        }
        private void set_286_InfoBar_IsIconVisible(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsIconVisible = (global::System.Boolean)Value;
        }
        private object get_287_InfoBar_IsOpen(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsOpen;
        }
        private void set_287_InfoBar_IsOpen(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsOpen = (global::System.Boolean)Value;
        }
        private object get_288_InfoBar_Message(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Message;
        }
        private void set_288_InfoBar_Message(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Message = (global::System.String)Value;
        }
        private object get_289_InfoBar_Severity(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Severity;
        }
        private void set_289_InfoBar_Severity(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Severity = (global::Microsoft.UI.Xaml.Controls.InfoBarSeverity)Value;
        }
        private object get_290_InfoBar_TemplateSettings(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).TemplateSettings;
        }
        private object get_291_InfoBar_Title(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Title;
        }
        private void set_291_InfoBar_Title(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Title = (global::System.String)Value;
        }
        private object get_292_ItemsView_Layout(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).Layout;
        }
        private void set_292_ItemsView_Layout(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).Layout = (global::Microsoft.UI.Xaml.Controls.Layout)Value;
        }
        private object get_293_ItemsView_CurrentItemIndex(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).CurrentItemIndex;
        }
        private object get_294_ItemsView_IsItemInvokedEnabled(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).IsItemInvokedEnabled;
        }
        private void set_294_ItemsView_IsItemInvokedEnabled(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).IsItemInvokedEnabled = (global::System.Boolean)Value;
        }
        private object get_295_ItemsView_ItemTemplate(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).ItemTemplate;
        }
        private void set_295_ItemsView_ItemTemplate(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).ItemTemplate = (global::Microsoft.UI.Xaml.IElementFactory)Value;
        }
        private object get_296_ItemsView_ItemTransitionProvider(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).ItemTransitionProvider;
        }
        private void set_296_ItemsView_ItemTransitionProvider(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).ItemTransitionProvider = (global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider)Value;
        }
        private object get_297_ItemsView_ItemsSource(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).ItemsSource;
        }
        private void set_297_ItemsView_ItemsSource(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).ItemsSource = (global::System.Object)Value;
        }
        private object get_298_ItemsView_ScrollView(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).ScrollView;
        }
        private object get_299_ScrollView_Content(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).Content;
        }
        private void set_299_ScrollView_Content(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).Content = (global::Microsoft.UI.Xaml.UIElement)Value;
        }
        private object get_300_ItemsView_SelectedItem(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).SelectedItem;
        }
        private object get_301_ItemsView_SelectedItems(object instance)
        {
            return (global::System.Collections.Generic.IReadOnlyList<global::System.Object>)((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).SelectedItems;
        }
        private object get_302_ItemsView_SelectionMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).SelectionMode;
        }
        private void set_302_ItemsView_SelectionMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).SelectionMode = (global::Microsoft.UI.Xaml.Controls.ItemsViewSelectionMode)Value;
        }
        private object get_303_ItemsView_VerticalScrollController(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).VerticalScrollController;
        }
        private void set_303_ItemsView_VerticalScrollController(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsView)instance).VerticalScrollController = (global::Microsoft.UI.Xaml.Controls.Primitives.IScrollController)Value;
        }
        private object get_304_ScrollView_HorizontalAnchorRatio(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalAnchorRatio;
        }
        private void set_304_ScrollView_HorizontalAnchorRatio(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalAnchorRatio = (global::System.Double)Value;
        }
        private object get_305_ScrollView_ComputedHorizontalScrollBarVisibility(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ComputedHorizontalScrollBarVisibility;
        }
        private object get_306_ScrollView_ComputedHorizontalScrollMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ComputedHorizontalScrollMode;
        }
        private object get_307_ScrollView_ComputedVerticalScrollBarVisibility(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ComputedVerticalScrollBarVisibility;
        }
        private object get_308_ScrollView_ComputedVerticalScrollMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ComputedVerticalScrollMode;
        }
        private object get_309_ScrollView_ContentOrientation(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ContentOrientation;
        }
        private void set_309_ScrollView_ContentOrientation(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ContentOrientation = (global::Microsoft.UI.Xaml.Controls.ScrollingContentOrientation)Value;
        }
        private object get_310_ScrollView_CurrentAnchor(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).CurrentAnchor;
        }
        private object get_311_ScrollView_ExpressionAnimationSources(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ExpressionAnimationSources;
        }
        private object get_312_ScrollView_ExtentHeight(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ExtentHeight;
        }
        private object get_313_ScrollView_ExtentWidth(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ExtentWidth;
        }
        private object get_314_ScrollView_HorizontalOffset(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalOffset;
        }
        private object get_315_ScrollView_HorizontalScrollBarVisibility(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalScrollBarVisibility;
        }
        private void set_315_ScrollView_HorizontalScrollBarVisibility(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalScrollBarVisibility = (global::Microsoft.UI.Xaml.Controls.ScrollingScrollBarVisibility)Value;
        }
        private object get_316_ScrollView_HorizontalScrollChainMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalScrollChainMode;
        }
        private void set_316_ScrollView_HorizontalScrollChainMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalScrollChainMode = (global::Microsoft.UI.Xaml.Controls.ScrollingChainMode)Value;
        }
        private object get_317_ScrollView_HorizontalScrollMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalScrollMode;
        }
        private void set_317_ScrollView_HorizontalScrollMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalScrollMode = (global::Microsoft.UI.Xaml.Controls.ScrollingScrollMode)Value;
        }
        private object get_318_ScrollView_HorizontalScrollRailMode(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalScrollRailMode;
        }
        private void set_318_ScrollView_HorizontalScrollRailMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).HorizontalScrollRailMode = (global::Microsoft.UI.Xaml.Controls.ScrollingRailMode)Value;
        }
        private object get_319_ScrollView_IgnoredInputKinds(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).IgnoredInputKinds;
        }
        private void set_319_ScrollView_IgnoredInputKinds(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).IgnoredInputKinds = (global::Microsoft.UI.Xaml.Controls.ScrollingInputKinds)Value;
        }
        private object get_320_ScrollView_MaxZoomFactor(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).MaxZoomFactor;
        }
        private void set_320_ScrollView_MaxZoomFactor(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).MaxZoomFactor = (global::System.Double)Value;
        }
        private object get_321_ScrollView_MinZoomFactor(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).MinZoomFactor;
        }
        private void set_321_ScrollView_MinZoomFactor(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).MinZoomFactor = (global::System.Double)Value;
        }
        private object get_322_ScrollView_ScrollPresenter(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ScrollPresenter;
        }
        private object get_323_ScrollPresenter_Content(object instance)
        {
            return ((global::Microsoft.UI.Xaml.Controls.Primitives.ScrollPresenter)instance).Content;
        }
    }
}
#pragma warning restore 1591, 612, 618, 114
