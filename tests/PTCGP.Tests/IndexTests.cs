/*
 * Tests the card page end to end: each test boots the real layout and page over the bundled data
 * file, acts through clicks on buttons and cards, and checks the markup and the most recent
 * localStorage save. Start must run first in every test because it registers the HTTP client and
 * JavaScript stubs and sets Layout; the helper methods all read from that rendered tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using PTCGP.Shared;
using Xunit;

namespace PTCGP.Tests
{
    // Renders the real layout with the real page as its body, as App does.
    public class IndexTests : BunitContext
    {
        /// <summary>
        /// Null until Start renders the layout.
        /// </summary>
        private IRenderedComponent<MainLayout> Layout;

        // Serves the page's files from the test's output folder, where data/A1.json is copied.
        private class DiskHandler : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // A request for /data/A1.json has its leading slash trimmed, so the path resolves
                // inside the test output folder.
                var path = Path.Combine(AppContext.BaseDirectory, request.RequestUri.AbsolutePath.TrimStart('/'));
                // Every request gets 200 OK; a missing file surfaces as an exception from
                // File.ReadAllText.
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(File.ReadAllText(path)) });
            }
        }

        private void Start(string savedState = null)
        {
            Services.AddSingleton(new HttpClient(new DiskHandler()) { BaseAddress = new Uri("http://localhost/") });
            // Only a getItem call with the key "cardState" is answered; a null savedState stands
            // for a first visit with nothing saved.
            JSInterop.Setup<string>("localStorage.getItem", "cardState").SetResult(savedState);
            // Every setItem call is accepted, so saves are recorded in Invocations for LastSaved
            // to read.
            JSInterop.SetupVoid("localStorage.setItem", _ => true);
            Layout = Render<MainLayout>(parameters => parameters.Add(layout => layout.Body, builder =>
            {
                builder.OpenComponent<PTCGP.Pages.Index>(0);
                builder.CloseComponent();
            }));
            // The page loads its cards asynchronously, so rendering is awaited until the first
            // card's name appears.
            Layout.WaitForAssertion(() => Assert.Equal("Bulbasaur", Layout.Find(".card-name").TextContent));
        }

        private void Click(string buttonText)
        {
            // Throws if no button has exactly this text, which also makes a missing button fail
            // the test.
            Layout.FindAll("button").First(button => button.TextContent == buttonText).Click();
        }

        private void ClickCard(int id)
        {
            // Cards are found in page order, so card 1 is at index 0; this relies on the grid
            // listing ids from 1 upward without gaps.
            Layout.FindAll(".card")[id - 1].Click();
        }

        private string[] CardImages()
        {
            // Keeps only the file name after the last slash, for example "A1_005.png".
            return Layout.FindAll(".card-image").Select(image => image.GetAttribute("src").Split('/').Last()).ToArray();
        }

        private string LastSaved()
        {
            // The second argument of the latest setItem call is the saved JSON text.
            return (string)JSInterop.Invocations.Last(call => call.Identifier == "localStorage.setItem").Arguments[1];
        }

        private string Text()
        {
            return Layout.Find(".suggested-packs").TextContent;
        }

        [Fact]
        public void GridShowsEveryCardWithItsNumberAndName()
        {
            Start();
            Assert.Equal(286, Layout.FindAll(".card").Count);
            // Unowned cards all show the A1_000.png placeholder.
            Assert.All(CardImages(), image => Assert.Equal("A1_000.png", image));
            // Index 197 is the 198th overlay, which belongs to card 198.
            var overlay = Layout.FindAll(".overlay")[197];
            Assert.Equal("198", overlay.QuerySelector(".card-id").TextContent);
            Assert.Equal("Farfetch’d", overlay.QuerySelector(".card-name").TextContent);
        }

        [Fact]
        public void ClickingACardMarksItOwnedAndSavesIt()
        {
            Start();
            ClickCard(5);
            Assert.Equal("A1_005.png", CardImages()[4]);
            // Owning a card removes its overlay, leaving 285 of 286.
            Assert.Equal(285, Layout.FindAll(".overlay").Count);
            // Unowned cards are saved too, so card 6 appears with IsOwned false.
            Assert.Contains("{\"Id\":5,\"IsOwned\":true}", LastSaved());
            Assert.Contains("{\"Id\":6,\"IsOwned\":false}", LastSaved());
        }

        [Fact]
        public void SavedStateIsRestoredAndUnknownIdsIgnored()
        {
            // Ids 287 and 0 fall outside the 1 to 286 range and must not mark anything, so only
            // card 2 shows its own image.
            Start("[{\"Id\":2,\"IsOwned\":true},{\"Id\":287,\"IsOwned\":true},{\"Id\":0,\"IsOwned\":true}]");
            Assert.Equal(new[] { "A1_002.png" }, CardImages().Where(image => image != "A1_000.png"));
        }

        [Fact]
        public void SelectAndDeselectAllFlipEveryCardAndSave()
        {
            Start();
            Click("Select All");
            Assert.DoesNotContain("A1_000.png", CardImages());
            Assert.DoesNotContain("false", LastSaved());
            Click("Deselect All");
            Assert.All(CardImages(), image => Assert.Equal("A1_000.png", image));
            Assert.DoesNotContain("true", LastSaved());
        }

        [Fact]
        public void CalculateShowsCountsAndBestPack()
        {
            Start();
            ClickCard(1);
            Click("Calculate");
            var text = Text();
            // Percentages use two decimals: 1/79 gives 1.27%, and 1/226 below gives 0.44%.
            Assert.Contains("Mewtwo Pack Cards Owned: 1/79 (1.27%)", text);
            Assert.Contains("Pikachu Pack Cards Owned: 0/80 (0.00%)", text);
            Assert.Contains("Charizard Pack Cards Owned: 0/80 (0.00%)", text);
            Assert.Contains("Shared Cards Owned: 0/46 (0.00%)", text);
            Assert.Contains("Diamond Cards (♢) Owned: 1/226 (0.44%)", text);
            Assert.Contains("Star Cards (☆, ♛) Owned: 0/60 (0.00%)", text);
            Assert.Contains("Kanto Cards Owned (for Mew): 1/150 (0.67%)", text);
            Assert.Contains("Total Cards Owned: 1/286 (0.35%)", text);
            // TextContent joins the pack name and the chance text without a space.
            Assert.Contains("Pikachu Pack100.00% chance to open a new card", text);
            Assert.EndsWith("pack_pikachu.jpg", Layout.Find(".pack-image").GetAttribute("src"));
        }

        [Fact]
        public void SwitchShowsBestPackForKantoCardsAndBack()
        {
            Start();
            Click("Calculate");
            Click("Switch to best pack for Kanto cards");
            Assert.Contains("chance to open a new Kanto card (for Mew)", Text());
            Click("Switch to best pack for any card");
            Assert.DoesNotContain("Kanto card (for Mew)", Text());
        }

        [Fact]
        public void MissingCardsAreListedAndHidden()
        {
            Start();
            Click("Calculate");
            Click("Show Missing Shared Cards");
            // With nothing owned, all 46 shared cards are listed as missing.
            Assert.Equal(46, Layout.FindAll("li").Count);
            // Each entry reads as the bracketed id, the name and the rarity symbol.
            Assert.Contains(Layout.FindAll("li"), item => item.TextContent == "[284] Charizard ex ♛");
            Click("Hide Missing Shared Cards");
            Assert.Empty(Layout.FindAll("li"));
        }

        [Fact]
        public void GridSizeButtonsChangeGridAndOverlays()
        {
            Start();
            Click("Small");
            Assert.Contains("grid-small", Layout.Find(".cards-grid").ClassList);
            Assert.All(Layout.FindAll(".overlay"), overlay => Assert.Contains("overlay-small", overlay.ClassList));
        }

        [Fact]
        public void OnlyOneSharedCrownMissingGivesItsChanceAndKantoCongratulations()
        {
            Start();
            Click("Select All");
            ClickCard(284);
            Click("Calculate");
            // Every card but 284 is owned here, so the only new card left has a small chance in
            // the Mewtwo pack.
            Assert.Contains("Mewtwo Pack0.07% chance to open a new card", Text());
            Assert.DoesNotContain("Show Missing Mewtwo Cards", Text());
            Click("Switch to best pack for Kanto cards");
            Assert.Contains("Congratulations, you own all the Kanto cards!", Text());
        }

        [Fact]
        public void EverythingOwnedCongratulatesAndCountsTheTotalFrom286()
        {
            Start();
            Click("Select All");
            Click("Calculate");
            Assert.Contains("Congratulations, you own all the cards!", Text());
            Assert.Contains("Total Cards Owned: 286/286 (100.00%)", Text());
            ClickCard(1);
            Click("Calculate");
            Assert.Contains("Total Cards Owned: 284/286", Text());
        }

        [Fact]
        public void TheThreeEeveeCardsCountAsOneKantoCard()
        {
            Start();
            // Owning two of the three still counts as one Kanto card.
            ClickCard(206);
            ClickCard(207);
            Click("Calculate");
            Assert.Contains("Kanto Cards Owned (for Mew): 1/150", Text());
        }
    }
}
