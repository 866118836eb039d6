using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using System.Net.Http;
using PTCGP.Shared;
using System.Collections.Generic;
using System;
using PTCGP.Models;
using System.Text.Json;
using System.Linq;
using Microsoft.JSInterop;

namespace PTCGP.Pages
{
    [Route("/")]
    public partial class Index : LayoutComponentBase
    {
        private string CurrentGridClass { get; set; } = "grid-medium";
        private string OverlayClass { get; set; } = "overlay-medium";
        private List<Card> Cards = new List<Card>();
        private Dictionary<string, bool> PackDetails = new Dictionary<string, bool>(); // To toggle pack card details view
        private Dictionary<string, List<string>> PackCardDetails = new Dictionary<string, List<string>>(); // Store detailed card info
        private bool HasCalculated { get; set; } = false; // Track if the calculate button was pressed
        private List<CardData> CardDataFromJson = new List<CardData>();
        private bool ShowBestPack { get; set; } = true; // Flag to toggle between best pack options
        private bool ShowKantoMewDetails { get; set; } = false; // Flag to toggle Kanto cards details
        private string BestPackCalculation { get; set; } = string.Empty;
        private string BestPackImage { get; set; } = string.Empty; // Image for the best pack
        private string BestKantoMewCalculation { get; set; } = string.Empty;
        private string BestKantoMewImage { get; set; } = string.Empty; // Image for the Kanto Mew pack
        private string CardCount { get; set; } = string.Empty;
        private string MewtwoCardCount { get; set; } = string.Empty;
        private string PikachuCardCount { get; set; } = string.Empty;
        private string CharizardCardCount { get; set; } = string.Empty;
        private string AllCardCount { get; set; } = string.Empty;
        private string DiamondCardCount { get; set; } = string.Empty;
        private string StarCardCount { get; set; } = string.Empty;
        private string KantoMewCardCount { get; set; } = string.Empty;
        [Inject]
        private HttpClient Http { get; set; } = default!;

        [CascadingParameter]
        private MainLayout MainLayout { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            // Populate the list of cards - 1 added in order to iterate until N and not N-1 (i.e. iterate to 286 instead of 285)
            for (int i = 1; i <= 285 + 1; i++)
            {
                // This makes 286 cards with ids 1 to 286. DisplayName "A1 001" to "A1 286" must
                // match CardID in the JSON exactly, because lookups use ordinal equality.
                Cards.Add(new Card
                {
                    Id = i,
                    CardName = $"Card {i}", // Note This will be the name of the card and its image (shown in frontend)
                    DisplayName = $"A1 {i:D3}" // Display name of the card
                });
            }

            // The layout events are hooked here, so CalculatePacks and the select handlers run
            // from the layout's buttons rather than from this page's own events.
            MainLayout.GridSizeChanged += UpdateGridSize;

            // Saved state is applied only to cards already in Cards, matched by Id, so the list
            // must be filled before loading. Saved ids outside 1 to 286 are ignored.
            await LoadCardStateFromLocalStorage();

            PackDetails = new Dictionary<string, bool>
            {
                { "Mewtwo", false },
                { "Pikachu", false },
                { "Charizard", false },
                {"All", false },
                { "Kanto", false }
            };
            PackCardDetails = new Dictionary<string, List<string>>
            {
                { "Mewtwo", new List<string>() },
                { "Pikachu", new List<string>() },
                { "Charizard", new List<string>() },
                { "All", new List<string>() },
                { "Kanto", new List<string>() }
            };

            MainLayout.SelectAllTriggered += SelectAll;
            MainLayout.DeselectAllTriggered += DeselectAll;
            MainLayout.CalculatePacksTriggered += CalculatePacks;

            // Note: if you want to change the data/card set / cards tracked, update this path
            string urlDataPath = "data/A1.json"; // This works for localhost
            // This is a relative path, resolved against the HttpClient base address.
            var json = await Http.GetStringAsync(urlDataPath);

            // Deserialize the JSON into a list of CardData objects
            CardDataFromJson = JsonSerializer.Deserialize<List<CardData>>(json);
        }

        // Toggle the pack card details view
        private void TogglePackDetails(string pack)
        {
            PackDetails[pack] = !PackDetails[pack];
        }
        private void ToggleKantoMewDetails()
        {
            ShowKantoMewDetails = !ShowKantoMewDetails;
        }

        // Toggle the type of calculation to show
        private void ToggleCalculation()
        {
            ShowBestPack = !ShowBestPack; // Toggle between the two calculations
        }

        private void CalculatePacks()
        {
            // The detail lists are reused between calculations, so they are emptied first.
            // Show/hide toggles in PackDetails are kept.
            foreach (string key in PackCardDetails.Keys)
            {
                PackCardDetails[key].Clear();
            }

            int mewtwoCards = 0;
            int pikachuCards = 0;
            int charizardCards = 0;
            int allCards = 0;
            int diamondCards = 0;
            int starCards = 0;

            var unownedByPack = new Dictionary<string, Dictionary<string, int>>
            {   
                { "Mewtwo", new Dictionary<string, int>() },
                { "Pikachu", new Dictionary<string, int>() },
                { "Charizard", new Dictionary<string, int>() },
                { "All", new Dictionary<string, int>() },
                { "Kanto", new Dictionary<string, int>() }
            };

            var unownedByPackKanto = new Dictionary<string, Dictionary<string, int>>
            {
                { "Mewtwo", new Dictionary<string, int>() },
                { "Pikachu", new Dictionary<string, int>() },
                { "Charizard", new Dictionary<string, int>() },
                { "All", new Dictionary<string, int>() },
                { "Kanto", new Dictionary<string, int>() }
            };

            var totalByRarity = new Dictionary<string, int>();
            // Count the total number of cards by rarity
            foreach (var data in CardDataFromJson)
            {
                if (!totalByRarity.ContainsKey(data.Rarity))
                {
                    totalByRarity[data.Rarity] = 0;
                }
                totalByRarity[data.Rarity]++;
            }

            // Unowned cards with no matching JSON entry are skipped, so they count as owned in
            // every total.
            foreach (var card in Cards.Where(c => !c.IsOwned))
            {
                var cardData = CardDataFromJson.FirstOrDefault(data => data.CardID == card.DisplayName);

                if (cardData != null)
                {
                    // Count the individual packs
                    if (cardData.Pack == "Mewtwo")
                    {
                        mewtwoCards ++;
                        if (!unownedByPack["Mewtwo"].ContainsKey(cardData.Rarity))
                        {
                            unownedByPack["Mewtwo"][cardData.Rarity] = 0;
                        }
                        unownedByPack["Mewtwo"][cardData.Rarity]++;
                        // Substring(3) drops the "A1 " prefix, so "A1 001" is listed as [001].
                        PackCardDetails["Mewtwo"].Add($"[{cardData.CardID.Substring(3)}] {cardData.CardName} {cardData.Rarity}");
                    }
                    else if (cardData.Pack == "Pikachu")
                    {
                        pikachuCards ++;
                        if (!unownedByPack["Pikachu"].ContainsKey(cardData.Rarity))
                        {
                            unownedByPack["Pikachu"][cardData.Rarity] = 0;
                        }
                        unownedByPack["Pikachu"][cardData.Rarity]++;
                        PackCardDetails["Pikachu"].Add($"[{cardData.CardID.Substring(3)}] {cardData.CardName} {cardData.Rarity}");
                    }
                    else if (cardData.Pack == "Charizard")
                    {
                        charizardCards ++;
                        if (!unownedByPack["Charizard"].ContainsKey(cardData.Rarity))
                        {
                            unownedByPack["Charizard"][cardData.Rarity] = 0;
                        }
                        unownedByPack["Charizard"][cardData.Rarity]++;
                        PackCardDetails["Charizard"].Add($"[{cardData.CardID.Substring(3)}] {cardData.CardName} {cardData.Rarity}");
                    }
                    else if (cardData.Pack == "All")
                    {
                        allCards ++;
                        if (!unownedByPack["All"].ContainsKey(cardData.Rarity))
                        {
                            unownedByPack["All"][cardData.Rarity] = 0;
                        }
                        unownedByPack["All"][cardData.Rarity]++;
                        PackCardDetails["All"].Add($"[{cardData.CardID.Substring(3)}] {cardData.CardName} {cardData.Rarity}");
                    }

                    // Count diamond cards
                    if (cardData.Rarity.Contains("♢"))
                    {
                        diamondCards ++;
                    }

                    // Count star cards
                    if (cardData.Rarity.Contains("☆") || cardData.Rarity == "♛")
                    {
                        starCards ++;
                    }

                    // Count Kanto cards
                    if (!string.IsNullOrWhiteSpace(cardData.KantoMew) &&
                        cardData.KantoMew.Trim().Equals("Yes", StringComparison.OrdinalIgnoreCase))
                    {
                        PackCardDetails["Kanto"].Add($"[{cardData.CardID.Substring(3)}] {cardData.CardName} {cardData.Rarity}");
                    }
                }
            }
            int kantoOwned = 0;
            bool foundOwnedMewOrTrainer = false;
            bool foundUnownedMewOrTrainer = false;


            foreach (var card in Cards.Where(c => !c.IsOwned))
            {
                // Fetch card data to check for KantoMew flag
                var cardData = CardDataFromJson.FirstOrDefault(data =>
                    data.CardID.Equals(card.DisplayName, StringComparison.Ordinal));

                if (cardData != null)
                {
                    // Check if the card has KantoMew set to "Yes" and count it as unowned for its pack if it does
                    if (!string.IsNullOrWhiteSpace(cardData.KantoMew) &&
                        cardData.KantoMew.Trim().Equals("Yes", StringComparison.OrdinalIgnoreCase))
                    {
                        // Cards A1 206, 207 and 208 count as one entry. Only the first unowned one
                        // found (lowest number, since Cards is in id order) goes into the Kanto
                        // rarity counts, and the rest are skipped with continue.
                        bool isMewOrTrainer = cardData.CardID switch
                        {
                            "A1 206" => true,
                            "A1 207" => true,
                            "A1 208" => true,
                            _ => false
                        };
                        if (isMewOrTrainer)
                        {
                            if(foundUnownedMewOrTrainer)
                            {
                                continue;
                            }
                            else
                            {
                                foundUnownedMewOrTrainer = true;
                            }
                        }
                        // Divide the non-owned cards into three categories based on the KantoMew flag (for calculations relevant to Mew)
                        if (!unownedByPackKanto[cardData.Pack].ContainsKey(cardData.Rarity))
                        {
                            unownedByPackKanto[cardData.Pack][cardData.Rarity] = 0;
                        }
                        unownedByPackKanto[cardData.Pack][cardData.Rarity]++;
                        
                    }
                }
            }

            foreach (var card in Cards.Where(c => c.IsOwned))
            {
                // Fetch card data to check for KantoMew flag
                var cardData = CardDataFromJson.FirstOrDefault(data =>
                    data.CardID.Equals(card.DisplayName, StringComparison.Ordinal));

                if (cardData != null)
                {
                    // Check if the card has KantoMew set to "Yes" and count it if it does
                    if (!string.IsNullOrWhiteSpace(cardData.KantoMew) &&
                        cardData.KantoMew.Trim().Equals("Yes", StringComparison.OrdinalIgnoreCase))
                    {
                        // Among owned Kanto cards, A1 206 to 208 add at most one to kantoOwned, so
                        // the count is on a scale of 150, where those three count as one.
                        bool isMewOrTrainer = cardData.CardID switch
                        {
                            "A1 206" => true,
                            "A1 207" => true,
                            "A1 208" => true,
                            _ => false
                        };
                        if (isMewOrTrainer)
                        {
                            if(!foundOwnedMewOrTrainer)
                            {
                                foundOwnedMewOrTrainer = true;
                                kantoOwned++;
                            }
                        }
                        else
                        {
                            kantoOwned++;
                        }
                    }
                }
            }
            // Calculate the percentage of cards owned out of the set cards for each pack 
            // and update the respective properties

            // Print this info for every pack
            MewtwoCardCount = $"Mewtwo Pack Cards Owned: {79 - mewtwoCards}/79 ({((79.0 - mewtwoCards) / 79.0) * 100:F2}%)";
            PikachuCardCount = $"Pikachu Pack Cards Owned: {80 - pikachuCards}/80 ({((80.0 - pikachuCards) / 80.0) * 100:F2}%)";
            CharizardCardCount = $"Charizard Pack Cards Owned: {80 - charizardCards}/80 ({((80.0 - charizardCards) / 80.0) * 100:F2}%)";
            AllCardCount = $"Shared Cards Owned: {46 - allCards}/46 ({(46.0 - allCards) / 46.0 * 100:F2}%)";
            
            // The owned total starts from 285 unless all 150 Kanto entries are owned, and then it
            // starts from 286. For example, with every card owned and all pack counters at zero,
            // this shows 286/286. In every other case the most it can show is 285/286.
            if (kantoOwned==150)
            {
                CardCount = $"Total Cards Owned: {286 - mewtwoCards - pikachuCards - charizardCards - allCards}/286 ({((286.0 - mewtwoCards - pikachuCards - charizardCards - allCards) / 286.0) * 100:F2}%)"; 
            }
            else
            {
                CardCount = $"Total Cards Owned: {285 - mewtwoCards - pikachuCards - charizardCards - allCards}/286 ({((285.0 - mewtwoCards - pikachuCards - charizardCards - allCards) / 286.0) * 100:F2}%)";
            }

            DiamondCardCount = $"Diamond Cards (♢) Owned: {totalByRarity.Where(r => r.Key.Contains("♢")).Sum(r => r.Value) - diamondCards}/{totalByRarity.Where(r => r.Key.Contains("♢")).Sum(r => r.Value)} ({(totalByRarity.Where(r => r.Key.Contains("♢")).Sum(r => r.Value) - diamondCards) / (double)totalByRarity.Where(r => r.Key.Contains("♢")).Sum(r => r.Value) * 100:F2}%)";
            StarCardCount = $"Star Cards (☆, ♛) Owned: {totalByRarity.Where(r => r.Key.Contains("☆") || r.Key == "♛").Sum(r => r.Value) - starCards}/{totalByRarity.Where(r => r.Key.Contains("☆") || r.Key == "♛").Sum(r => r.Value)} ({(totalByRarity.Where(r => r.Key.Contains("☆") || r.Key == "♛").Sum(r => r.Value) - starCards) / (double)totalByRarity.Where(r => r.Key.Contains("☆") || r.Key == "♛").Sum(r => r.Value) * 100:F2}%)";
            // The divisor 150 is fixed, and A1 206 to 208 fill only one of those places.
            KantoMewCardCount = $"Kanto Cards Owned (for Mew): {kantoOwned}/150 ({kantoOwned / 150.0 * 100:F2}%)";

            // Calculate once to determine the packs we need to open based on cards we don't own
            var rarityRates = new Dictionary<string, double[]>
            {
                { "♢", new double[] { 1.0, 0.0, 0.0 } },
                { "♢♢", new double[] { 0.0, 0.9, 0.6} },
                { "♢♢♢", new double[] { 0.0, 0.05, 0.2 } },
                { "♢♢♢♢", new double[] { 0.0, 0.01666, 0.06664 } },
                { "☆", new double[] { 0.0, 0.02572, 0.10288 } },
                { "☆☆", new double[] { 0.0, 0.005, 0.02 } },
                { "☆☆☆", new double[] { 0.0, 0.00222, 0.00888 } },
                { "♛", new double[] { 0.0, 0.0004, 0.0016 } },
            };

            // Each candidate pack's pool is its own cards plus the "All" cards. The Kanto variant
            // also adds the "Kanto" cards.
            string bestPackResult = GetBestPack(rarityRates, unownedByPack, CardDataFromJson, "GeneticApex");
            // When the player owns all of the cards
            if (bestPackResult.Contains("<br>0.00%"))
            {
                
                BestPackCalculation = "Congratulations, you own all the cards!"; 
                BestPackImage = "/Pokemon_TCG_Pocket_Calculator/images/packs/pack_all.png";
            }
            else
            {

                BestPackCalculation = bestPackResult ?? ""; // Ensure a non-null value
                // The image name is the first word of the result, lowercased. For example, "Mewtwo
                // Pack<br>..." gives pack_mewtwo.jpg, and "Any Pack..." gives pack_any.jpg.
                string packName = bestPackResult.Split(' ')[0].ToLower();
                BestPackImage = "/Pokemon_TCG_Pocket_Calculator/images/packs/pack_" + packName + ".jpg";
            }

            // Do this for whatever the best pack is (risky or safe)
            string bestKantoMewResult = GetBestPack(rarityRates, unownedByPackKanto, CardDataFromJson, "KantoMew");
            
            // When the player owns all the Kanto cards
            if (PackCardDetails["Kanto"].Count == 0) 
            {
                BestKantoMewCalculation = "Congratulations, you own all the Kanto cards!";
                BestKantoMewImage = "/Pokemon_TCG_Pocket_Calculator/images/packs/pack_all.png";
            }
            else 
            {
                BestKantoMewCalculation = bestKantoMewResult ?? ""; // Ensure a non-null value
                string packName = bestKantoMewResult.Split(' ')[0].ToLower();
                BestKantoMewImage = "/Pokemon_TCG_Pocket_Calculator/images/packs/pack_" + packName + ".jpg";
            }

            HasCalculated = true;
            // This is needed because CalculatePacks is called from a layout event, which does not
            // re-render this component on its own.
            StateHasChanged();
            
        }
        /// <summary>
        /// This returns the chance that at least one of the five cards in a pack is unowned: 1
        /// minus the product of (1 - rate × unowned/total) over every slot and rarity. For example,
        /// if only "♢" cards exist with 10 of 50 unowned, each of the first three slots gives 1 -
        /// 1.0 × 0.2 = 0.8, so the result is 1 - 0.8³ = 0.488.
        /// </summary>
        private double CalculatePackProbability(
            Dictionary<string, double[]> rarityRates,
            Dictionary<string, int> unownedByRarity,
            Dictionary<string, int> totalByRarity)
        {
            double packProbability = 1.0; // Start with a 100% probability

            // Check if all cards are owned (unownedByRarity has no unowned cards)
            int totalUnowned = unownedByRarity.Values.Sum();
            int totalCards = totalByRarity.Values.Sum(); // Sum of total cards across all rarities
            // If every card in this pack's pool is unowned, any pull is new, so the answer is
            // exactly 1.
            if (totalUnowned == totalCards && totalCards > 0)
            {
                return 1; // If all cards are accounted for
            }

            // The first three cards of a pack all use the rates of the first slot
            for (int slot = 0; slot < 3; slot++)
            {
                foreach (var rarity in rarityRates.Keys)
                {
                    // Get the probability of this card appearing in the pack (this depends on the rarity, not the pack)
                    double appearanceProbability = rarityRates[rarity][0];

                    // Get the number of unowned cards of this rarity in the relevant packs
                    int unownedCount = unownedByRarity.ContainsKey(rarity) ? unownedByRarity[rarity] : 0;
                    // When a rarity is missing from the pool, the divisor defaults to 1. The
                    // unowned count is then 0, so the term becomes 1 - 0 and leaves the product
                    // unchanged.
                    int totalCount = totalByRarity.ContainsKey(rarity) ? totalByRarity[rarity] : 1;

                    // A rarity with no unowned cards adds nothing to the product.
                    double unownedProbability = unownedCount > 0 ? (double)unownedCount / totalCount : 0.0;

                    // Calculate the probability of this card appearing and being unowned within this slot
                    double currentProbability = appearanceProbability * unownedProbability;

                    // Update the packProbability
                    packProbability *= (1 - currentProbability);
                }
            }

            // The fourth card uses the rates of the second slot
            foreach (var rarity in rarityRates.Keys)
            {
                double appearanceProbability = rarityRates[rarity][1];
                int unownedCount = unownedByRarity.ContainsKey(rarity) ? unownedByRarity[rarity] : 0;
                int totalCount = totalByRarity.ContainsKey(rarity) ? totalByRarity[rarity] : 1;
                double unownedProbability = unownedCount > 0 ? (double)unownedCount / totalCount : 0.0;
                double currentProbability = appearanceProbability * unownedProbability;
                packProbability *= (1 - currentProbability);
            }

            // The fifth card uses the rates of the third slot
            foreach (var rarity in rarityRates.Keys)
            {
                double appearanceProbability = rarityRates[rarity][2];
                int unownedCount = unownedByRarity.ContainsKey(rarity) ? unownedByRarity[rarity] : 0;
                int totalCount = totalByRarity.ContainsKey(rarity) ? totalByRarity[rarity] : 1;
                double unownedProbability = unownedCount > 0 ? (double)unownedCount / totalCount : 0.0;
                double currentProbability = appearanceProbability * unownedProbability;
                packProbability *= (1 - currentProbability);
            }
            // The product is the chance that no slot gives a new card, so this is its complement.
            return 1 - packProbability;
        }
        // Function to calculate the best pack
        private string GetBestPack(
            Dictionary<string, double[]> rarityRates, 
            Dictionary<string, Dictionary<string, int>> unownedByPack, 
            List<CardData> cardData,
            string packType)
        {
            // Check if all the cards are owned
            int totalUnowned = unownedByPack.Values.Sum(pack => pack.Values.Sum());

            // The 100% shortcut applies only when every card in the JSON was counted as unowned.
            if (totalUnowned == cardData.Count)
            {
                return "Any Pack<br>100% chance to open a new card!";
            }

            /*
             * Gather info on:
             *      unowned cards per pack
             *      card rarities for those packs
             * 
             *      calculate probability of getting a new card from each pack
             *         
             */
            string bestPack = null;
            string secondBestPack = null;
            double highestProbability = 0;
            double secondHighestProbability = 0;

            // Calculate probability for each pack
            foreach (var pack in unownedByPack.Keys)
            {
                // "All" and "Kanto" are never candidates themselves. Their cards are merged into
                // each real pack's pool below.
                if (pack == "All" || pack == "Kanto") continue;
                
                // Totals per rarity come from the JSON Pack field. They must cover the same cards
                // that are merged into unownedByRarity, or the ratio can go above 1.
                var totalByRarity = cardData
                    .Where(card => card.Pack == pack || card.Pack == "All" || (packType == "KantoMew" && card.Pack == "Kanto")) 
                    .GroupBy(card => card.Rarity)
                    .ToDictionary(group => group.Key, group => group.Count());

                // Gather unowned cards per pack
                Dictionary<string, int> unownedByRarity = new(unownedByPack[pack]);
                if (unownedByPack.ContainsKey("All"))
                {
                    foreach (string rarity in unownedByPack["All"].Keys)
                    {
                        if (!unownedByRarity.ContainsKey(rarity))
                            unownedByRarity[rarity] = 0;
                        unownedByRarity[rarity] += unownedByPack["All"].GetValueOrDefault(rarity, 0);
                    }
                }

                // Add Kanto cards if packType is Kanto
                if (packType == "KantoMew" && unownedByPack.ContainsKey("Kanto"))
                {
                    foreach (string rarity in unownedByPack["Kanto"].Keys)
                    {
                        if (!unownedByRarity.ContainsKey(rarity))
                            unownedByRarity[rarity] = 0;
                        unownedByRarity[rarity] += unownedByPack["Kanto"].GetValueOrDefault(rarity, 0);
                    }
                }
                double currentProbability = CalculatePackProbability(rarityRates, unownedByRarity, totalByRarity);

                // Track the best packs
                if (currentProbability > highestProbability)
                {
                    secondHighestProbability = highestProbability; 
                    secondBestPack = bestPack;         

                    highestProbability = currentProbability; 
                    bestPack = pack;                         
                }
                else if (currentProbability > secondHighestProbability)
                {
                    secondHighestProbability = currentProbability; 
                    secondBestPack = pack;                        
                }
            }

            // Only the top two packs are tracked. The second one is returned only when the best is
            // one of the merged pools.
            if (bestPack == "All" || bestPack == "Kanto")
            {
                return $"{secondBestPack} Pack<br>{secondHighestProbability * 100:F2}% chance to open a new card";
            }
            return packType == "GeneticApex"
                ? $"{bestPack} Pack<br>{highestProbability * 100:F2}% chance to open a new card" 
                : $"{bestPack} Pack<br>{highestProbability * 100:F2}% chance to open a new Kanto card (for Mew)";
        }
        
        // Unsubscribe from the layout events
        public void Dispose()
        {
            MainLayout.SelectAllTriggered -= SelectAll;
            MainLayout.DeselectAllTriggered -= DeselectAll;
            MainLayout.CalculatePacksTriggered -= CalculatePacks;

            MainLayout.GridSizeChanged -= UpdateGridSize;
        }
        private async void SelectAll()
        {
            foreach (var card in Cards)
            {
                card.IsOwned = true;
            }
            StateHasChanged(); // Re-render the component
            await SaveCardStateToLocalStorage(); // Save updated state
        }
        private async void DeselectAll()
        {
            foreach (var card in Cards)
            {
                card.IsOwned = false;
            }
            StateHasChanged(); // Re-render the component
            await SaveCardStateToLocalStorage(); // Save updated state
        }

        private async void ToggleCardOwnership(Card card)
        {
            card.IsOwned = !card.IsOwned; // Toggle ownership

            // The whole list of 286 id and ownership pairs is written again on every click.
            await SaveCardStateToLocalStorage(); // Save updated state
        }

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;
        private async Task SaveCardStateToLocalStorage()
        {
            // Only Id and IsOwned are stored. Names and images are rebuilt from the id on load.
            var stateJson = JsonSerializer.Serialize(
                Cards.Select(c => new { c.Id, c.IsOwned }).ToList()
            );
            await JSRuntime.InvokeVoidAsync("localStorage.setItem", "cardState", stateJson);
        }
        private async Task LoadCardStateFromLocalStorage()
        {
            // getItem returns null when the key was never set, and then all cards stay unowned.
            var stateJson = await JSRuntime.InvokeAsync<string>("localStorage.getItem", "cardState");
            if (!string.IsNullOrEmpty(stateJson))
            {
                // The data is read back as Card objects, and only Id and IsOwned are used from
                // them.
                var savedState = JsonSerializer.Deserialize<List<Card>>(stateJson);
                if (savedState != null)
                {
                    foreach (var state in savedState)
                    {
                        var card = Cards.FirstOrDefault(c => c.Id == state.Id);
                        if (card != null)
                        {
                            card.IsOwned = state.IsOwned;
                        }
                    }
                }
            }
        }
        // to get the card images for displaying the cards in the frontend
        private string GetCardImage(Card card)
        {
            if (card.IsOwned)
            {
                // "A1 001" becomes A1_001.png. Every unowned card shares the A1_000.png image.
                return $"/Pokemon_TCG_Pocket_Calculator/images/cards/{card.DisplayName.Replace(" ", "_")}.png";
            }
            else
            {
                return $"/Pokemon_TCG_Pocket_Calculator/images/cards/A1_000.png"; // Default image
            }
        }

        private void UpdateGridSize(string size)
        {
            // Update the CSS class for the grid layout and the overlays
            CurrentGridClass = $"grid-{size}";
            // The grid and overlay classes use the same size word, so the CSS must define both
            // grid-{size} and overlay-{size}.
            OverlayClass = $"overlay-{size}";
            StateHasChanged();
        }

        public class CardData
        {
            public string CardID { get; set; }
            public string CardName { get; set; }
            public string Pack { get; set; }
            public string Rarity { get; set; }
            public string KantoMew { get; set; }
        }
    }
}
