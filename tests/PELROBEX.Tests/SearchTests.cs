/*
 * Drives the app's vehicle search through a Session, which starts a fresh server and app for each
 * test and turns text commands into printed screens. Each test starts on the calendar, taps
 * Search, picks picker entries by index and reads the result item codes back with Session.Items.
 * The first test works out its expected codes from the server's Store, so it keeps up with
 * whatever vehicles the store holds. The other tests check how each picked parent reloads the
 * pickers below it, and when Find vehicles stays disabled.
 */
using System.Text.RegularExpressions;

namespace PELROBEX.Tests
{
    /// <summary>
    /// Issue 9: vehicle search and its results. Pickers list the server's entries after a placeholder at index 0:
    /// category 1 is Car; its brands 1 Toyota (with models, 1 Vios) and 4 Other brands (no models); years run newest first.
    /// </summary>
    public class SearchTests
    {
        [Fact]
        public void A_search_lists_the_matching_vehicles_up_for_auction_pages_on_switches_to_grid_and_back_keeps_the_criteria()
        {
            using var session = new Session();
            var store = session.Store;
            // The same filter the search should apply (Car, Toyota, Vios, up for auction), sorted
            // so that later comparisons ignore display order.
            var expected = store.Vehicles.Where(v => v.Category == "CR" && v.Brand == "TOY" && v.Model == "VIOS" && store.IsUpForAuction(v))
                .Select(v => v.ItemCode).OrderBy(c => c).ToList();
            // More than 20 matches are needed: the first page shows 20, and Load more must then
            // have something to add.
            Assert.True(expected.Count > 20);
            var screen = session.Do("tap Search", "pick Category 1", "pick Brand 1", "pick Model 1", "tap \"Find vehicles\"");
            Assert.Contains("== SearchResultPage", screen);
            Assert.Equal(20, Session.Items(screen, "List").Count);
            // The layout starts as List because Session sets it, so no grid section is printed
            // yet.
            Assert.DoesNotContain("  Grid:", screen);
            screen = session.Do("tap \"Load more\"");
            Assert.Equal(expected, Session.Items(screen, "List").OrderBy(c => c).ToList());
            // SecondToolbar switches the layout; the items already loaded carry over into the grid
            // without a new search.
            screen = session.Do("tap SecondToolbar");
            Assert.DoesNotContain("  List:", screen);
            Assert.Equal(expected, Session.Items(screen, "Grid").OrderBy(c => c).ToList());
            Assert.Contains("== ProductDetailPage", session.Do("select Grid 0"));
            // Coming back from the detail page keeps the grid as it was.
            Assert.Equal(expected, Session.Items(session.Do("tap Back"), "Grid").OrderBy(c => c).ToList());
            screen = session.Do("tap Back");
            Assert.Contains("== SearchPage", screen);
            // The criteria survive the trip to the results and back; each count includes the
            // placeholder.
            Assert.Contains("Category: Car of 4", screen);
            Assert.Contains("Brand: Toyota of 5", screen);
            Assert.Contains("Model: Vios of 5", screen);
        }

        [Fact]
        public void Category_brand_and_model_load_the_lists_below_them_and_search_waits_for_the_required_fields()
        {
            using var session = new Session();
            var screen = session.Do("tap Search");
            // Gear and year lists load with no category picked; only the category picker waits for
            // nothing.
            Assert.Contains("Category: Category of 4", screen);
            Assert.Contains("Gear: Gear of 3", screen);
            Assert.Contains("Year: Year of", screen);
            screen = session.Do("pick Category 1", "tap \"Find vehicles\"");
            Assert.Contains("! Find vehicles is disabled", screen);
            // Picking a category loads its brands and engine sizes, but search stays disabled
            // until a brand is picked.
            Assert.Contains("Brand: - of 5", screen);
            Assert.Contains("Cc: Engine size (cc) of 7", screen);
            screen = session.Do("pick Brand 1", "tap \"Find vehicles\"");
            Assert.Contains("! Find vehicles is disabled", screen);
            Assert.Contains("Required", screen);
            // Toyota has models, so the model list loads and is marked Required while it is still
            // unpicked.
            Assert.Contains("of 5", Regex.Match(screen, "Model: .*").Value);
            Assert.Contains("SubModel: Sub-model of 3", session.Do("pick Model 1"));
            // A brand without models: the model is no longer required, so the search runs.
            screen = session.Do("pick Brand 4");
            Assert.DoesNotContain("Required", screen);
            // Switching to a brand without models resets the sub-models to the placeholder alone.
            Assert.Contains("SubModel: Sub-model of 1", screen);
            screen = session.Do("tap \"Find vehicles\"");
            Assert.Contains("== SearchResultPage", screen);
            // V103 is the only up-for-auction Car under Other brands.
            Assert.Equal(new[] { "V103" }, Session.Items(screen, "List"));
        }

        [Fact]
        public void A_search_that_matches_nothing_shows_the_not_found_state()
        {
            using var session = new Session();
            // Year 1 is the newest year. Together with Other brands it matches no vehicle.
            var screen = session.Do("tap Search", "pick Category 1", "pick Brand 4", "pick Year 1", "tap \"Find vehicles\"");
            Assert.Contains("== SearchResultPage", screen);
            Assert.Contains("No items found", screen);
            Assert.Empty(Session.Items(screen, "List"));
        }
    }
}
