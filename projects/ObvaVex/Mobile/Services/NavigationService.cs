using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaVex.Components.Services;
using ObvaVex.Mobile.Contracts;
using ObvaVex.Mobile.ViewModels.BaseClasses;
using ObvaVex.Mobile.Views;
using ObvaVex.Services;
using Xamarin.Forms;

namespace ObvaVex.Mobile.Services
{
    /// <summary>
    /// Shows each view model in a page of the application's main page. A view model's page is the class
    /// named like it in the Views namespace beside its own (LandingViewModel, LandingView), or the plain
    /// <see cref="ViewModelPage"/> when there is none. The screens go in the navigation of the side menu's
    /// detail (or of the main page when there is no side menu); dialogs go modal.
    /// </summary>
    public class NavigationService : INavigationService
    {
        #region Properties

        private static Page MainPage => Application.Current?.MainPage;

        /// <summary>
        /// Gets the navigation of the screens: the side menu's detail, else the main page.
        /// </summary>
        private static INavigation Navigation => ((MainPage as FlyoutPage)?.Detail ?? MainPage)?.Navigation;

        #endregion
        #region Methods

        /// <inheritdoc />
        public void Show(BaseNavigableViewModel viewModel)
        {
            OnUiThread(async () =>
            {
                var page = CreatePage(viewModel);
                if (viewModel.IsModal && MainPage != null)
                    await MainPage.Navigation.PushModalAsync(page);
                else if (viewModel.ShowInChildPage && Navigation?.NavigationStack.Count > 0)
                    await Navigation.PushAsync(page);
                else
                    SetRoot(page);
                // As the platform does when the page shows; a page told twice runs its OnAppearing once.
                page.SendAppearing();
                viewModel.OnShown();
            });
        }

        /// <inheritdoc />
        public void Close(BaseNavigableViewModel viewModel)
        {
            OnUiThread(async () =>
            {
                await Remove(viewModel);
                viewModel.OnRemoved();
            });
        }

        /// <inheritdoc />
        public void ShowDialog(object viewModel)
        {
            OnUiThread(async () =>
            {
                var page = CreatePage(viewModel);
                await MainPage.Navigation.PushModalAsync(page);
                page.SendAppearing();
            });
        }

        /// <inheritdoc />
        public void CloseDialog(object viewModel)
        {
            OnUiThread(() => Remove(viewModel));
        }

        /// <summary>
        /// Builds the page of a view model, bound to it.
        /// </summary>
        private static Page CreatePage(object viewModel)
        {
            var type = viewModel.GetType();
            var viewName = type.FullName.Replace(".ViewModels.", ".Views.");
            viewName = viewName.EndsWith("Model") ? viewName.Substring(0, viewName.Length - "Model".Length) : viewName;
            var viewType = type.Assembly.GetType(viewName);
            var page = viewType != null && typeof(Page).IsAssignableFrom(viewType) ? (Page)IoC.Instance.Resolve(viewType) : new ViewModelPage(viewModel);
            page.BindingContext = viewModel;
            return page;
        }

        /// <summary>
        /// Makes a page the new navigation root; the screens of the former one are removed for good.
        /// </summary>
        private void SetRoot(Page page)
        {
            var navigationPage = new NavigationPage(page);
            navigationPage.Popped += (sender, e) => (e.Page.BindingContext as BaseNavigableViewModel)?.OnRemoved();
            var former = Navigation?.NavigationStack.ToList() ?? new List<Page>();
            if (MainPage is FlyoutPage flyoutPage)
            {
                flyoutPage.Detail = navigationPage;
                flyoutPage.IsPresented = false;
            }
            else
            {
                Application.Current.MainPage = navigationPage;
            }
            foreach (var removed in former)
                (removed.BindingContext as BaseNavigableViewModel)?.OnRemoved();
        }

        /// <summary>
        /// Takes the page of a view model away from the modal or the screens' navigation.
        /// </summary>
        private static async Task Remove(object viewModel)
        {
            var modal = MainPage?.Navigation.ModalStack.LastOrDefault(p => p.BindingContext == viewModel);
            if (modal != null)
            {
                // The dialogs opened over it are put back once it is gone.
                var above = new Stack<Page>();
                while (MainPage.Navigation.ModalStack.Last() != modal)
                    above.Push(await MainPage.Navigation.PopModalAsync());
                await MainPage.Navigation.PopModalAsync();
                while (above.Count > 0)
                    await MainPage.Navigation.PushModalAsync(above.Pop());
                return;
            }
            var stack = Navigation?.NavigationStack;
            var page = stack?.LastOrDefault(p => p.BindingContext == viewModel);
            // The root stays: a screen replaces it by becoming the new root.
            if (page == null || page == stack[0])
                return;
            if (page == stack.Last())
                await Navigation.PopAsync();
            else
                Navigation.RemovePage(page);
        }

        /// <summary>
        /// Runs work on the user-interface thread without waiting for it; a failure is logged.
        /// </summary>
        private static void OnUiThread(Func<Task> action)
        {
            IoC.Instance.Resolve<IDispatcherService>().ExecuteOnUiThread(action).ContinueWith(
                task => IoC.Instance.Resolve<ILoggerService>()?.Info($"Navigation: {task.Exception}"), TaskContinuationOptions.OnlyOnFaulted);
        }

        #endregion
    }
}
