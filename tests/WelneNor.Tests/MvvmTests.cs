using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using WelvoTec.WelneNor.CrossPlatform.ViewModels;
using Xamarin.Forms;
using Xamvvm;
using Xunit;

namespace WelneNor.Tests
{
    // The app's view models and pages rest on BaseRxViewModel, which does not compile yet; these
    // stand in for them with the same shapes ([Reactive] auto-property, [ObservableAsProperty] auto,
    // extern and expression-bodied).
    public class ProbeViewModel : BasePageModelRxUI
    {
        private ObservableAsPropertyHelper<bool> hasTitle;

        public ProbeViewModel()
        {
            this.WhenAnyValue(x => x.Title).Select(x => x?.ToUpperInvariant()).ToPropertyEx(this, x => x.Heading);
            this.WhenAnyValue(x => x.Title).Select(x => $"{x} page").ToPropertyEx(this, x => x.AccessibleDescription, string.Empty);
            this.WhenAnyValue(x => x.Title).Select(x => x != null).ToPropertyEx(this, x => x.HasTitle);
        }

        [Reactive] public string Title { get; set; }

        [ObservableAsProperty] public string Heading { get; }

        public extern string AccessibleDescription { [ObservableAsProperty] get; }

        [ObservableAsProperty]
        public bool HasTitle => hasTitle?.Value ?? false;
    }

    public class ProbePage : BaseContentPageRxUI<ProbeViewModel>
    {
    }

    public interface IProbeService
    {
    }

    public class ProbeService : IProbeService
    {
    }

    public class LazyConsumer
    {
        public LazyConsumer(Lazy<IProbeService> service, Lazy<ProbeViewModel> viewModel)
        {
            Service = service;
            ViewModel = viewModel;
        }

        public Lazy<IProbeService> Service { get; }

        public Lazy<ProbeViewModel> ViewModel { get; }
    }

    public class MvvmTests
    {
        public MvvmTests() => Forms.Init(null, null);

        [Fact]
        public void ReactivePropertyIsSeenByWhenAnyValue()
        {
            var viewModel = new ProbeViewModel();
            var seen = new List<string>();
            viewModel.WhenAnyValue(x => x.Title).Subscribe(seen.Add);

            viewModel.Title = "Stops";

            Assert.Equal(new[] { null, "Stops" }, seen);
        }

        [Fact]
        public void ObservableAsPropertyFollowsItsObservable()
        {
            var viewModel = new ProbeViewModel();
            var headings = new List<string>();
            viewModel.WhenAnyValue(x => x.Heading).Subscribe(headings.Add);

            viewModel.Title = "Stops";

            Assert.Equal(new[] { null, "STOPS" }, headings);
            Assert.Equal("Stops page", viewModel.AccessibleDescription);
            Assert.True(viewModel.HasTitle);
        }

        [Fact]
        public async Task FactoryPagesReachTheNavigationStacks()
        {
            var app = new Application();
            var factory = new XamvvmFormsRxUIFactory(app);
            factory.RegisterNavigationPage<HighlightsNavigationViewModel>(() => Application.Current.GetPageAsNewInstance<ProbeViewModel>());
            XamvvmCore.SetCurrentFactory(factory);
            var navigationPage = (NavigationPage)app.GetPageAsNewInstance<HighlightsNavigationViewModel>();
            app.MainPage = navigationPage;
            var root = (ProbePage)navigationPage.CurrentPage;
            Assert.IsType<HighlightsNavigationViewModel>(navigationPage.BindingContext);
            Assert.Same(root.BindingContext, root.ViewModel);

            Assert.True(await root.ViewModel.PushPageAsNewInstanceAsync<ProbeViewModel>(vm => vm.Title = "Next"));
            Assert.Equal("Next", ((ProbePage)navigationPage.CurrentPage).ViewModel.Title);
            Assert.True(await ((ProbePage)navigationPage.CurrentPage).ViewModel.PopPageAsync());
            Assert.Same(root, navigationPage.CurrentPage);

            Assert.True(await root.ViewModel.PushModalPageAsync(root.ViewModel.GetPageAsNewInstance<HighlightsNavigationViewModel>()));
            var modal = (NavigationPage)Assert.Single(app.MainPage.Navigation.ModalStack);
            Assert.True(await ((ProbePage)modal.CurrentPage).ViewModel.PopModalPageAsync());
            Assert.Empty(app.MainPage.Navigation.ModalStack);
        }

        [Fact]
        public void IoCBuildsConstructorsWithLazyParameters()
        {
            XamvvmIoC.RegisterSingleton<IProbeService, ProbeService>();

            var consumer = XamvvmIoC.Resolve<LazyConsumer>();

            Assert.False(consumer.ViewModel.IsValueCreated);
            Assert.Same(XamvvmIoC.Resolve<IProbeService>(), consumer.Service.Value);
            Assert.IsType<ProbeViewModel>(consumer.ViewModel.Value);
        }
    }
}
