/*
 * Drives a wizard defined by data: it picks a page from MobileWorkspace.Wizard and chooses the
 * display language from the first .sti18n file in the wizard folder. It wraps the page's elements
 * and buttons in WizardElementAdapter objects and keeps only those whose visibility check passes.
 * Each adapter resolves localized text through GetLocalizedTextFromKey and reads the active
 * profile's parameters. It decides visibility by substituting parameter values into the element's
 * Visibility expression and evaluating the result with Dynamic LINQ. Compare pages also load a
 * configuration file and take its differences from a resolved ParametersCompareViewModel. LoadPage
 * returns null on success and the Error string otherwise.
 */
using System.Collections.Generic;
using Pribero.Compiler.DataModel;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Components.ViewModels;
using System.Linq;
using System.IO;
using ObvaVex.Commissioning.DataModels;
using System.Globalization;
using ObvaVex.Utils;
using System.Linq.Dynamic.Core;
using ObvaVex;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using System;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class WizardViewModel : BaseMobileNavigableViewModel
    {
        #region Class: WizardElementAdapter

        /// <summary>
        /// Binds one wizard element. Text properties resolve through the language captured at
        /// construction, so showing another language takes new adapters.
        /// </summary>
        public class WizardElementAdapter : BaseViewModel
        {
            private MobileWorkspace MobileWorkspace { get; }

            public WizardElement Element { get; }

            public Language CurrentLanguage { get; }


            public string Title { get { return GetLocalizedTextFromKey(this.CurrentLanguage, (this.Element as WizardPageText)?.Title); } }

            public string Subtitle { get { return GetLocalizedTextFromKey(this.CurrentLanguage, (this.Element as WizardPageText)?.Subtitle); } }

            public string Text { get { return GetLocalizedTextFromKey(this.CurrentLanguage, (this.Element as WizardButton)?.Text); } }

            /// <summary>
            /// Non-image elements give the wizard folder joined with an empty string.
            /// </summary>
            public string Path { get { return PathUtils.Combine(MobileWorkspace.Paths.WizardFolder, (this.Element as WizardImage)?.Path ?? string.Empty); } }


            public bool ShowTitle
            {
                get
                {
                    if (!string.IsNullOrWhiteSpace(this.Title))
                        return true;
                    return false;
                }
            }

            public bool ShowSubtitle
            {
                get
                {
                    if (!string.IsNullOrWhiteSpace(this.Subtitle))
                        return true;
                    return false;
                }
            }


            public string Parameter { get { return (this.Element as WizardPageParam)?.Parameter; } }
            public string ParameterName { get { return GetLocalizedTextFromKey(this.CurrentLanguage, this.Parameter); } }

            /// <summary>
            /// Null when the element names no parameter, or when the active profile has no
            /// parameter with that exact name. Otherwise it is the value and the unit symbol joined
            /// by a space, e.g. "50 Hz".
            /// </summary>
            public string ParameterValue
            {
                get
                {
                    if (string.IsNullOrWhiteSpace(this.Parameter))
                        return null;

                    ProfileParameter parameter = this.MobileWorkspace.ActiveProfile.Parameters.FirstOrDefault(p => p.Name == this.Parameter);
                    if (parameter == null)
                        return null;

                    return $"{parameter.MultistateValue} {parameter.UoMSymbol}";
                }
            }


            /// <summary>
            /// An empty Visibility means visible. Otherwise each profile parameter name found in
            /// the expression (ignoring case) is replaced with a numbered placeholder and its value
            /// is queued. The filled-in text is compiled as a bool lambda and run. A non-bool
            /// result counts as hidden, while any failure in formatting, parsing or running counts
            /// as visible.
            /// </summary>
            private bool IsVisibleAttribute
            {
                get
                {
                    if (string.IsNullOrWhiteSpace(this.Element.Visibility))
                        return true;

                    string expression = this.Element.Visibility;
                    List<ProfileParameter> parameters = MobileWorkspace.ActiveProfile.Parameters.ToList();
                    // Pseudo-parameters named true and false let literal booleans in the
                    // expression go through the same substitution, yielding TRUE and FALSE.
                    parameters.Add(new ProfileParameter(new Parameter(new ParameterData("true") { Value = "TRUE", DataKind = Targeting.DataKind.BOOL })));
                    parameters.Add(new ProfileParameter(new Parameter(new ParameterData("false") { Value = "FALSE", DataKind = Targeting.DataKind.BOOL })));
                    // Longest names come first. With parameters Speed and SpeedMax, SpeedMax
                    // becomes {0} before Speed is searched, so Speed can no longer match inside
                    // it.
                    List<ProfileParameter> sortedParameters = parameters.OrderByDescending(p => p.Name.Length).ToList();

                    List<string> values = new List<string>();
                    int placeholderIndex = 0;
                    sortedParameters.ForEach(p =>
                    {
                        if (expression.Contains(p.Name, System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Every occurrence of a name shares one placeholder index, and values
                            // is filled in the same order, so {n} lines up with values[n].
                            expression = expression.Replace(p.Name, $"{{{placeholderIndex++}}}", System.StringComparison.InvariantCultureIgnoreCase);
                            Targeting.ValueUnion? value = null;
                            // A blank stored Value falls back to reading the watch and formatting
                            // the reading. No watch, or a failed read, yields the text null.
                            values.Add(string.IsNullOrWhiteSpace(p.Value) ?
                               (p.Watch?.Read(out value) ?? false ? p.ConvertAndFormatValue(value) : "null") :
                                p.Value);
                        }
                    });

                    try
                    {
                        // For example, "Mode == 2" with Mode holding 2 has become "{0} == 2" with
                        // values ["2"], and formats here to "2 == 2".
                        string formatExpression = string.Format(expression, values.ToArray());
                        Delegate evaluator = DynamicExpressionParser.ParseLambda(typeof(bool), formatExpression, null).Compile();
                        return evaluator.DynamicInvoke(null) as bool? ?? false;
                    }
                    catch (Exception)
                    {
                        return true;
                    }
                }
            }

            /// <summary>
            /// True only when the active profile has a parameter whose name equals this element's
            /// parameter exactly and which has a watch attached.
            /// </summary>
            private bool IsVisibleParameter
            {
                get
                {
                    ProfileParameter parameter = MobileWorkspace.ActiveProfile.Parameters.FirstOrDefault(param =>
                        {
                            if (param != null && param.Name == (this.Element as WizardPageParam)?.Parameter && param.Watch != null)
                                return true;
                            return false;
                        });

                    return parameter != null;
                }
            }

            /// <summary>
            /// Parameter elements must pass both the parameter check and the expression check;
            /// every other element kind needs only the expression check.
            /// </summary>
            public bool IsVisible
            {
                get
                {
                    if (this.Element is WizardPageParam)
                        return this.IsVisibleParameter && this.IsVisibleAttribute;
                    return this.IsVisibleAttribute;
                }
            }


            /// <summary>
            /// Depends only on the localized button Text, independent of IsVisible.
            /// </summary>
            public bool IsVisibleButton
            {
                get
                {
                    if (!string.IsNullOrWhiteSpace(this.Text))
                        return true;
                    return false;
                }
            }

            public WizardElementAdapter(WizardElement element, MobileWorkspace mobileWorkspace, Language currentLanguage)
            {
                Element = element;
                MobileWorkspace = mobileWorkspace;
                CurrentLanguage = currentLanguage;

                // A parameter element with no actions gets one default action that sets its
                // parameter to its configured value. The array is written onto the element itself,
                // so it stays in place for later adapters built from the same element.
                if (Element is WizardPageParam wizardPageParam)
                {
                    if (wizardPageParam?.Actions == null || wizardPageParam.Actions.Length == 0)
                    {
                        Element.Actions = new WizardAction[]
                        {
                            new WizardAction()
                            {
                                Type = ActionType.SetParameterValue,
                                Param = wizardPageParam.Parameter,
                                Value = wizardPageParam.Value
                            }
                        };
                    }
                    
                }
            }
        }

        #endregion Class: WizardElementAdapter


        #region Properties

        public WizardPage Page { get; set; }

        public List<WizardElementAdapter> Elements { get; set; }

        public List<WizardElementAdapter> Buttons { get; set; }

        public List<ParametersCompareViewModel.ChangeAdapter> CompareElements { get; set; }


        public string Title { get { return GetLocalizedTextFromKey(CurrentLanguage, Page?.Title); } }

        public string Description { get { return GetLocalizedTextFromKey(CurrentLanguage, Page?.Description); } }

        /// <summary>
        /// Null when the page has no background, otherwise a path under the wizard folder.
        /// </summary>
        public string Background { get { return !string.IsNullOrWhiteSpace(Page?.Background) ? PathUtils.Combine(MobileWorkspace.Paths.WizardFolder, Page?.Background) : null; } }


        public bool ShowTitle
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Title))
                    return true;
                return false;
            }
        }

        public bool ShowSubtitle
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Description))
                    return true;
                return false;
            }
        }

        public bool ShowBackground
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Background))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// False when Buttons is null or empty.
        /// </summary>
        public bool ShowButtons
        {
            get
            {
                if (Buttons?.Count() > 0)
                    return true;
                return false;
            }
        }

        public bool IsTypeList { get { return Page?.Type == PageType.List; } }

        public bool IsTypeDetail { get { return Page?.Type == PageType.Detail; } }

        public bool IsTypeCompare { get { return Page?.Type == PageType.Compare; } }


        private bool isVisibleEmptyMessage;
        public bool IsVisibleEmptyMessage
        {
            get
            {
                return this.isVisibleEmptyMessage;
            }
            set
            {
                SetProperty(ref this.isVisibleEmptyMessage, value);
            }
        }

        public WizardElementAdapter DetailImage { get; set; }

        public Language CurrentLanguage { get; set; }

        #endregion Properties


        #region Construction

        /// <summary>
        /// Passing null makes the private overload fall back to the wizard's starting page.
        /// </summary>
        public WizardViewModel()
        {
            LoadPage((WizardPage)null);
        }

        /// <summary>
        /// Looks up the page by ID. An unknown or blank ID gives the Error string, and a found page
        /// returns the private overload's result, which is null on success.
        /// </summary>
        public string LoadPage(string page)
        {
            WizardPage pageToLoad = MobileWorkspace.Wizard.Pages.FirstOrDefault(p => p.ID == page);

            if (pageToLoad == null)
                return ApplicaStrings.Error;

            if (!string.IsNullOrWhiteSpace(page))
                return LoadPage(pageToLoad);
            else
                return ApplicaStrings.Error;

        }

        /// <summary>
        /// Resolves the page: the given page, else the one named by Global.StartingPage, else the
        /// first page. It then rebuilds language, title, elements, compare data, buttons and detail
        /// image in that order. The language must come first because each adapter keeps the
        /// language it is given.
        /// </summary>
        private string LoadPage(WizardPage page)
        {
            if (page != null)
            {
                Page = page;
            }
            else if (string.IsNullOrWhiteSpace(MobileWorkspace.Wizard?.Global?.StartingPage))
            {
                Page = MobileWorkspace.Wizard?.Pages?.FirstOrDefault();
            }
            else
            {
                Page = MobileWorkspace.Wizard?.Pages.FirstOrDefault(p => p.ID == MobileWorkspace.Wizard?.Global.StartingPage);
            }

            if (Page == null)
                return ApplicaStrings.Error;

            // Only the first .sti18n file at the top level of the wizard folder is used. With no
            // such file, or no languages in it, CurrentLanguage keeps its earlier value.
            string stiFile = Directory.GetFiles(MobileWorkspace.Paths.WizardFolder, "*.sti18n", SearchOption.TopDirectoryOnly)?.FirstOrDefault();

            if (stiFile != null)
            {
                InternationalizationData internationalizationData = InternationalizationData.Load(stiFile);


                if (internationalizationData?.Languages != null && internationalizationData.Languages.Length != 0)
                {
                    // Prefers the language whose name matches the UI culture's two-letter code
                    // ignoring case (e.g. DE for German), then one with a blank name, then simply
                    // the first.
                    ObvaVex.Targeting.LanguageData languageData =
                        internationalizationData.Languages.FirstOrDefault(l => l.Name?.ToUpperInvariant() == CultureInfo.DefaultThreadCurrentUICulture.TwoLetterISOLanguageName.ToUpperInvariant()) ??
                        internationalizationData.Languages.FirstOrDefault(l => string.IsNullOrWhiteSpace(l.Name)) ??
                        internationalizationData.Languages.FirstOrDefault();

                    this.CurrentLanguage = Language.Parse(languageData);
                }
            }

            // Title depends on CurrentLanguage, which is set just above.
            PageTitle = Title;

            // Adapters are built for all elements and filtered by IsVisible, so hidden ones never
            // reach the view. A page without elements gives an empty list.
            Elements = Page?.Elements?.Select(e => new WizardElementAdapter(e, MobileWorkspace, CurrentLanguage))?.Where(e => e.IsVisible)?.ToList() ?? new List<WizardElementAdapter>();

            if (Page?.Type == PageType.Compare)
            {
                ParametersCompareViewModel parametersCompareViewModel = IoC.Instance.Resolve<ParametersCompareViewModel>();
                // The page Path is taken as relative to the wizard folder.
                string fileToLoad = $"{MobileWorkspace.Paths.WizardFolder}/{Page?.Path}";
                parametersCompareViewModel.CurrentConfiguration = new Configuration(SecuredData<ConfigurationData>.Load(fileToLoad), MobileWorkspace.Workspace);
                // Passes false to UpdateChanges. A null Changes list becomes an empty list, which
                // turns on the empty message.
                parametersCompareViewModel.UpdateChanges(false);
                CompareElements = parametersCompareViewModel.Changes ?? new List<ParametersCompareViewModel.ChangeAdapter>();

                IsVisibleEmptyMessage = CompareElements.Count() == 0;
            }

            Buttons = Page?.Buttons?.Select(e => new WizardElementAdapter(e, MobileWorkspace, CurrentLanguage))?.Where(e => e.IsVisible)?.ToList() ?? new List<WizardElementAdapter>();

            // The detail image is the first image element, taken without the visibility filter
            // applied to Elements.
            DetailImage = Page?.Elements?.Where(e => e is WizardImage).Select(e => new WizardElementAdapter(e, MobileWorkspace, CurrentLanguage)).FirstOrDefault();
            return null;
        }

        #endregion Construction

        /// <summary>
        /// Returns the language's value for the key. With no language or a null lookup it falls
        /// back to the key itself, and to an empty string when the key is null, so the result is
        /// never null.
        /// </summary>
        public static string GetLocalizedTextFromKey(Language language, string key)
        {
            return language?.GetValue(key ?? string.Empty) ?? key ?? string.Empty;
        }
    }
}
