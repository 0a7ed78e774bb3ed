namespace MivoRa.Client.Common.UI.MivoRa_Client_Common_UI_XamlTypeInfo
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.UI.Xaml.Markup.Compiler"," 3.0.0.2602")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal partial class XamlTypeInfoProvider
    {
        private void set_323_ScrollPresenter_Content(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.Primitives.ScrollPresenter)instance).Content = (global::Microsoft.UI.Xaml.UIElement)Value;
        }

        private object get_324_ScrollView_ScrollableHeight(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.ScrollableHeight;
        }
        private object get_325_ScrollView_ScrollableWidth(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.ScrollableWidth;
        }
        private object get_326_ScrollView_State(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.State;
        }
        private object get_327_ScrollView_VerticalAnchorRatio(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.VerticalAnchorRatio;
        }
        private void set_327_ScrollView_VerticalAnchorRatio(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).VerticalAnchorRatio = (global::System.Double)Value;
        }

        private object get_328_ScrollView_VerticalOffset(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.VerticalOffset;
        }
        private object get_329_ScrollView_VerticalScrollBarVisibility(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.VerticalScrollBarVisibility;
        }
        private void set_329_ScrollView_VerticalScrollBarVisibility(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).VerticalScrollBarVisibility = (global::Microsoft.UI.Xaml.Controls.ScrollingScrollBarVisibility)Value;
        }

        private object get_330_ScrollView_VerticalScrollChainMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.VerticalScrollChainMode;
        }
        private void set_330_ScrollView_VerticalScrollChainMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).VerticalScrollChainMode = (global::Microsoft.UI.Xaml.Controls.ScrollingChainMode)Value;
        }

        private object get_331_ScrollView_VerticalScrollMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.VerticalScrollMode;
        }
        private void set_331_ScrollView_VerticalScrollMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).VerticalScrollMode = (global::Microsoft.UI.Xaml.Controls.ScrollingScrollMode)Value;
        }

        private object get_332_ScrollView_VerticalScrollRailMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.VerticalScrollRailMode;
        }
        private void set_332_ScrollView_VerticalScrollRailMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).VerticalScrollRailMode = (global::Microsoft.UI.Xaml.Controls.ScrollingRailMode)Value;
        }

        private object get_333_ScrollView_ViewportHeight(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.ViewportHeight;
        }
        private object get_334_ScrollView_ViewportWidth(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.ViewportWidth;
        }
        private object get_335_ScrollView_ZoomChainMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.ZoomChainMode;
        }
        private void set_335_ScrollView_ZoomChainMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ZoomChainMode = (global::Microsoft.UI.Xaml.Controls.ScrollingChainMode)Value;
        }

        private object get_336_ScrollView_ZoomFactor(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.ZoomFactor;
        }
        private object get_337_ScrollView_ZoomMode(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ScrollView)instance;
            return that.ZoomMode;
        }
        private void set_337_ScrollView_ZoomMode(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ScrollView)instance).ZoomMode = (global::Microsoft.UI.Xaml.Controls.ScrollingZoomMode)Value;
        }

        private object get_338_ItemsRepeater_ItemTemplate(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance;
            return that.ItemTemplate;
        }
        private void set_338_ItemsRepeater_ItemTemplate(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTemplate = (global::System.Object)Value;
        }

        private object get_339_ItemsRepeater_HorizontalCacheLength(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance;
            return that.HorizontalCacheLength;
        }
        private void set_339_ItemsRepeater_HorizontalCacheLength(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).HorizontalCacheLength = (global::System.Double)Value;
        }

        private object get_340_ItemsRepeater_ItemTransitionProvider(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance;
            return that.ItemTransitionProvider;
        }
        private void set_340_ItemsRepeater_ItemTransitionProvider(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTransitionProvider = (global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider)Value;
        }

        private object get_341_ItemsRepeater_ItemsSource(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance;
            return that.ItemsSource;
        }
        private void set_341_ItemsRepeater_ItemsSource(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSource = (global::System.Object)Value;
        }

        private object get_342_ItemsRepeater_Layout(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance;
            return that.Layout;
        }
        private void set_342_ItemsRepeater_Layout(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Layout = (global::Microsoft.UI.Xaml.Controls.Layout)Value;
        }

        private object get_343_ItemsRepeater_Background(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance;
            return that.Background;
        }
        private void set_343_ItemsRepeater_Background(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Background = (global::Microsoft.UI.Xaml.Media.Brush)Value;
        }

        private object get_344_ItemsRepeater_ItemsSourceView(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance;
            return that.ItemsSourceView;
        }
        private object get_345_ItemsRepeater_VerticalCacheLength(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance;
            return that.VerticalCacheLength;
        }
        private void set_345_ItemsRepeater_VerticalCacheLength(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).VerticalCacheLength = (global::System.Double)Value;
        }

        private object get_346_StackLayout_Orientation(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.StackLayout)instance;
            return that.Orientation;
        }
        private void set_346_StackLayout_Orientation(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.StackLayout)instance).Orientation = (global::Microsoft.UI.Xaml.Controls.Orientation)Value;
        }

        private object get_347_StackLayout_Spacing(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.StackLayout)instance;
            return that.Spacing;
        }
        private void set_347_StackLayout_Spacing(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.StackLayout)instance).Spacing = (global::System.Double)Value;
        }

        private object get_348_Layout_IndexBasedLayoutOrientation(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.Layout)instance;
            return that.IndexBasedLayoutOrientation;
        }
        private object get_349_MessageContentDialog_IsLoading(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.MessageContentDialog)instance;
            return that.IsLoading;
        }
        private void set_349_MessageContentDialog_IsLoading(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.MessageContentDialog)instance).IsLoading = (global::System.Boolean)Value;
        }

        private object get_350_MessageContentDialog_IsVerticalLayout(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.MessageContentDialog)instance;
            return that.IsVerticalLayout;
        }
        private void set_350_MessageContentDialog_IsVerticalLayout(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.MessageContentDialog)instance).IsVerticalLayout = (global::System.Boolean)Value;
        }

        private object get_351_SidebarNavigationViewItem_Header(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SidebarNavigationViewItem)instance;
            return that.Header;
        }
        private void set_351_SidebarNavigationViewItem_Header(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SidebarNavigationViewItem)instance).Header = (global::System.String)Value;
        }

        private object get_352_SidebarNavigationViewItem_OnHoverContent(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SidebarNavigationViewItem)instance;
            return that.OnHoverContent;
        }
        private void set_352_SidebarNavigationViewItem_OnHoverContent(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SidebarNavigationViewItem)instance).OnHoverContent = (global::System.Object)Value;
        }

        private object get_353_SidebarNavigationViewItemPresenter_Header(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SidebarNavigationViewItemPresenter)instance;
            return that.Header;
        }
        private void set_353_SidebarNavigationViewItemPresenter_Header(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SidebarNavigationViewItemPresenter)instance).Header = (global::System.String)Value;
        }

        private object get_354_NavigationViewItemPresenter_Icon(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.Primitives.NavigationViewItemPresenter)instance;
            return that.Icon;
        }
        private void set_354_NavigationViewItemPresenter_Icon(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.Primitives.NavigationViewItemPresenter)instance).Icon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value;
        }

        private object get_355_NavigationViewItemPresenter_InfoBadge(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.Primitives.NavigationViewItemPresenter)instance;
            return that.InfoBadge;
        }
        private void set_355_NavigationViewItemPresenter_InfoBadge(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.Primitives.NavigationViewItemPresenter)instance).InfoBadge = (global::Microsoft.UI.Xaml.Controls.InfoBadge)Value;
        }

        private object get_356_SidebarNavigationViewItemPresenter_OnHoverContent(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SidebarNavigationViewItemPresenter)instance;
            return that.OnHoverContent;
        }
        private void set_356_SidebarNavigationViewItemPresenter_OnHoverContent(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SidebarNavigationViewItemPresenter)instance).OnHoverContent = (global::System.Object)Value;
        }

        private object get_357_NavigationViewItemPresenter_TemplateSettings(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.Primitives.NavigationViewItemPresenter)instance;
            return that.TemplateSettings;
        }
        private object get_358_PageContentControl_PageHeaderFontSize(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.PageHeaderFontSize;
        }
        private void set_358_PageContentControl_PageHeaderFontSize(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderFontSize = (global::System.Double)Value;
        }

        private object get_359_PageContentControl_PageHeaderFontWeight(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.PageHeaderFontWeight;
        }
        private void set_359_PageContentControl_PageHeaderFontWeight(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderFontWeight = (global::Windows.UI.Text.FontWeight)Value;
        }

        private object get_360_PageContentControl_PageHeaderLineHeight(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.PageHeaderLineHeight;
        }
        private void set_360_PageContentControl_PageHeaderLineHeight(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderLineHeight = (global::System.Double)Value;
        }

        private object get_361_PageContentControl_MaxContentWidth(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.MaxContentWidth;
        }
        private void set_361_PageContentControl_MaxContentWidth(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).MaxContentWidth = (global::System.Double)Value;
        }

        private object get_362_PageContentControl_IsCompact(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.IsCompact;
        }
        private void set_362_PageContentControl_IsCompact(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).IsCompact = (global::System.Boolean)Value;
        }

        private object get_363_PageContentControl_CanContentScroll(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.CanContentScroll;
        }
        private void set_363_PageContentControl_CanContentScroll(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).CanContentScroll = (global::System.Boolean)Value;
        }

        private object get_364_PageContentControl_BackCommandParameter(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.BackCommandParameter;
        }
        private void set_364_PageContentControl_BackCommandParameter(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).BackCommandParameter = (global::System.Object)Value;
        }

        private object get_365_PageContentControl_BackCommand(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.BackCommand;
        }
        private void set_365_PageContentControl_BackCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).BackCommand = (global::System.Windows.Input.ICommand)Value;
        }

        private object get_366_PageContentControl_IsBackButtonVisible(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.IsBackButtonVisible;
        }
        private void set_366_PageContentControl_IsBackButtonVisible(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).IsBackButtonVisible = (global::System.Boolean)Value;
        }

        private object get_367_PageContentControl_PageHeaderTemplate(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.PageHeaderTemplate;
        }
        private void set_367_PageContentControl_PageHeaderTemplate(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }

        private object get_368_PageContentControl_PageHeader(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance;
            return that.PageHeader;
        }
        private void set_368_PageContentControl_PageHeader(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageContentControl)instance).PageHeader = (global::System.Object)Value;
        }

        private object get_369_SettingsPageContentControl_ApplyCommand(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance;
            return that.ApplyCommand;
        }
        private void set_369_SettingsPageContentControl_ApplyCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommand = (global::System.Windows.Input.ICommand)Value;
        }

        private object get_370_SettingsPageContentControl_CloseCommand(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance;
            return that.CloseCommand;
        }
        private void set_370_SettingsPageContentControl_CloseCommand(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).CloseCommand = (global::System.Windows.Input.ICommand)Value;
        }

        private object get_371_SettingsPageContentControl_ApplyCommandParameter(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance;
            return that.ApplyCommandParameter;
        }
        private void set_371_SettingsPageContentControl_ApplyCommandParameter(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommandParameter = (global::System.Object)Value;
        }

        private object get_372_SettingsPageContentControl_ApplyCommandText(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance;
            return that.ApplyCommandText;
        }
        private void set_372_SettingsPageContentControl_ApplyCommandText(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).ApplyCommandText = (global::System.String)Value;
        }

        private object get_373_SettingsPageContentControl_CloseButtonText(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance;
            return that.CloseButtonText;
        }
        private void set_373_SettingsPageContentControl_CloseButtonText(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).CloseButtonText = (global::System.String)Value;
        }

        private object get_374_SettingsPageContentControl_StickyContent(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance;
            return that.StickyContent;
        }
        private void set_374_SettingsPageContentControl_StickyContent(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.SettingsPageContentControl)instance).StickyContent = (global::System.Object)Value;
        }

        private object get_375_PageHeaderContentControl_Illustration(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.PageHeaderContentControl)instance;
            return that.Illustration;
        }
        private void set_375_PageHeaderContentControl_Illustration(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.PageHeaderContentControl)instance).Illustration = (global::System.Object)Value;
        }

        private object get_376_AnimatedVisualPlayer_Source(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.Source;
        }
        private void set_376_AnimatedVisualPlayer_Source(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance).Source = (global::Microsoft.UI.Xaml.Controls.IAnimatedVisualSource)Value;
        }

        private object get_377_AnimatedVisualPlayer_AutoPlay(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.AutoPlay;
        }
        private void set_377_AnimatedVisualPlayer_AutoPlay(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance).AutoPlay = (global::System.Boolean)Value;
        }

        private object get_378_AnimatedVisualPlayer_Stretch(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.Stretch;
        }
        private void set_378_AnimatedVisualPlayer_Stretch(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance).Stretch = (global::Microsoft.UI.Xaml.Media.Stretch)Value;
        }

        private object get_379_AnimatedVisualPlayer_AnimationOptimization(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.AnimationOptimization;
        }
        private void set_379_AnimatedVisualPlayer_AnimationOptimization(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance).AnimationOptimization = (global::Microsoft.UI.Xaml.Controls.PlayerAnimationOptimization)Value;
        }

        private object get_380_AnimatedVisualPlayer_Diagnostics(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.Diagnostics;
        }
        private object get_381_AnimatedVisualPlayer_Duration(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.Duration;
        }
        private object get_382_AnimatedVisualPlayer_FallbackContent(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.FallbackContent;
        }
        private void set_382_AnimatedVisualPlayer_FallbackContent(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance).FallbackContent = (global::Microsoft.UI.Xaml.DataTemplate)Value;
        }

        private object get_383_AnimatedVisualPlayer_IsAnimatedVisualLoaded(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.IsAnimatedVisualLoaded;
        }
        private object get_384_AnimatedVisualPlayer_IsPlaying(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.IsPlaying;
        }
        private object get_385_AnimatedVisualPlayer_PlaybackRate(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.PlaybackRate;
        }
        private void set_385_AnimatedVisualPlayer_PlaybackRate(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance).PlaybackRate = (global::System.Double)Value;
        }

        private object get_386_AnimatedVisualPlayer_ProgressObject(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.AnimatedVisualPlayer)instance;
            return that.ProgressObject;
        }
        private object get_387_RatingSelector_Score(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.RatingSelector)instance;
            return that.Score;
        }
        private void set_387_RatingSelector_Score(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.RatingSelector)instance).Score = (global::System.Int32)Value;
        }

        private object get_388_RatingSelector_Minimum(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.RatingSelector)instance;
            return that.Minimum;
        }
        private void set_388_RatingSelector_Minimum(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.RatingSelector)instance).Minimum = (global::System.Int32)Value;
        }

        private object get_389_RatingSelector_Maximum(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.RatingSelector)instance;
            return that.Maximum;
        }
        private void set_389_RatingSelector_Maximum(object instance, object Value)
        {
            ((global::MivoRa.Client.Common.UI.Controls.Custom.RatingSelector)instance).Maximum = (global::System.Int32)Value;
        }

        private object get_390_SelectorBar_Items(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.SelectorBar)instance;
            return that.Items;
        }
        private object get_391_ItemContainer_Child(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemContainer)instance;
            return that.Child;
        }
        private void set_391_ItemContainer_Child(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemContainer)instance).Child = (global::Microsoft.UI.Xaml.UIElement)Value;
        }

        private object get_392_SelectorBarItem_Icon(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.SelectorBarItem)instance;
            return that.Icon;
        }
        private void set_392_SelectorBarItem_Icon(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.SelectorBarItem)instance).Icon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value;
        }

        private object get_393_SelectorBarItem_Text(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.SelectorBarItem)instance;
            return that.Text;
        }
        private void set_393_SelectorBarItem_Text(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.SelectorBarItem)instance).Text = (global::System.String)Value;
        }

        private object get_394_ItemContainer_IsSelected(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.ItemContainer)instance;
            return that.IsSelected;
        }
        private void set_394_ItemContainer_IsSelected(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.ItemContainer)instance).IsSelected = (global::System.Boolean)Value;
        }

        private object get_395_SelectorBar_SelectedItem(object instance)
        {
            var that = (global::Microsoft.UI.Xaml.Controls.SelectorBar)instance;
            return that.SelectedItem;
        }
        private void set_395_SelectorBar_SelectedItem(object instance, object Value)
        {
            ((global::Microsoft.UI.Xaml.Controls.SelectorBar)instance).SelectedItem = (global::Microsoft.UI.Xaml.Controls.SelectorBarItem)Value;
        }

        private object get_396_CompareStateTrigger_Comparison(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.CompareStateTrigger)instance;
            return that.Comparison;
        }
        private void set_396_CompareStateTrigger_Comparison(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.CompareStateTrigger)instance).Comparison = (global::CommunityToolkit.WinUI.Comparison)Value;
        }

        private object get_397_CompareStateTrigger_Value(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.CompareStateTrigger)instance;
            return that.Value;
        }
        private void set_397_CompareStateTrigger_Value(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.CompareStateTrigger)instance).Value = (global::System.Object)Value;
        }

        private object get_398_CompareStateTrigger_To(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.CompareStateTrigger)instance;
            return that.To;
        }
        private void set_398_CompareStateTrigger_To(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.CompareStateTrigger)instance).To = (global::System.Object)Value;
        }

        private object get_399_SettingsCard_Header(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.Controls.SettingsCard)instance;
            return that.Header;
        }
        private void set_399_SettingsCard_Header(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsCard)instance).Header = (global::System.Object)Value;
        }

        private object get_400_SettingsCard_Description(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.Controls.SettingsCard)instance;
            return that.Description;
        }
        private void set_400_SettingsCard_Description(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsCard)instance).Description = (global::System.Object)Value;
        }

        private object get_401_SettingsCard_HeaderIcon(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.Controls.SettingsCard)instance;
            return that.HeaderIcon;
        }
        private void set_401_SettingsCard_HeaderIcon(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsCard)instance).HeaderIcon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value;
        }

        private object get_402_SettingsCard_ActionIcon(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.Controls.SettingsCard)instance;
            return that.ActionIcon;
        }
        private void set_402_SettingsCard_ActionIcon(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsCard)instance).ActionIcon = (global::Microsoft.UI.Xaml.Controls.IconElement)Value;
        }

        private object get_403_SettingsCard_ActionIconToolTip(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.Controls.SettingsCard)instance;
            return that.ActionIconToolTip;
        }
        private void set_403_SettingsCard_ActionIconToolTip(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsCard)instance).ActionIconToolTip = (global::System.String)Value;
        }

        private object get_404_SettingsCard_IsClickEnabled(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.Controls.SettingsCard)instance;
            return that.IsClickEnabled;
        }
        private void set_404_SettingsCard_IsClickEnabled(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsCard)instance).IsClickEnabled = (global::System.Boolean)Value;
        }

        private object get_405_SettingsCard_ContentAlignment(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.Controls.SettingsCard)instance;
            return that.ContentAlignment;
        }
        private void set_405_SettingsCard_ContentAlignment(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsCard)instance).ContentAlignment = (global::CommunityToolkit.WinUI.Controls.ContentAlignment)Value;
        }

        private object get_406_SettingsCard_IsActionIconVisible(object instance)
        {
            var that = (global::CommunityToolkit.WinUI.Controls.SettingsCard)instance;
            return that.IsActionIconVisible;
        }
        private void set_406_SettingsCard_IsActionIconVisible(object instance, object Value)
        {
            ((global::CommunityToolkit.WinUI.Controls.SettingsCard)instance).IsActionIconVisible = (global::System.Boolean)Value;
        }

        private object get_407_CustomTags_IsTagged(object instance)
        {
            return global::MivoRa.Client.Common.UI.AttachedProperties.CustomTags.GetIsTagged((global::Microsoft.UI.Xaml.DependencyObject)instance);
        }
        private void set_407_CustomTags_IsTagged(object instance, object Value)
        {
            global::MivoRa.Client.Common.UI.AttachedProperties.CustomTags.SetIsTagged((global::Microsoft.UI.Xaml.DependencyObject)instance, (global::System.Boolean)Value);
        }

        private object get_408_FeatureSettingsCard_FeatureIcon(object instance)
        {
            var that = (global::MivoRa.Client.Common.UI.Controls.Custom.FeatureSettingsCard)instance;
            return that.FeatureIcon;
        }
    }
}
