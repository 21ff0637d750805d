/*
 * Covers the CPV views: the categories component that groups codes under master categories, the
 * page that lists and removes registrations, and the category tree page. All models run over
 * in-memory services on one TestPortal's tables. LoadComponent seeds three codes: masters "03" and
 * "09", plus sub-code "031" under "03". It then initializes the component for id 7, so the tests
 * reason about counts per master from those seeds.
 */
using Application.ViewModels.CpvNewViewModel;
using Application.ViewModels.CpvPageViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;

namespace Application.Tests
{
    public class CpvTests
    {
        private readonly TestPortal _portal = new();

        /// <summary>
        /// Builds a code row whose MasterCategoryGroup names the master category it is counted
        /// under.
        /// </summary>
        private static CustomerCPVCategoryDto Code(string code, string master) => new() { CpvCode = code, MasterCategoryGroup = master };

        /// <summary>
        /// fromRegistration chooses where the current selection comes from: true uses the picks
        /// passed in, false reads the registrations stored under id 7.
        /// </summary>
        private async Task<CpvCateroriesComponentViewModel> LoadComponent(List<CustomerCPVCategoryDto> picks, bool fromRegistration = true)
        {
            // Seeds only when the table is empty, so a second LoadComponent in the same test does
            // not duplicate the codes.
            if (_portal.Tables.CpvCodes.Count == 0)
            {
                _portal.Tables.CpvCodes.AddRange(new[] { Code("03", "03"), Code("09", "09"), Code("031", "03") });
            }
            var model = new CpvCateroriesComponentViewModel(new InMemoryCpvService(_portal.Tables), _portal.Mapper);
            await model.InitializeCpvCategoriesComponent("en", 7, picks, fromRegistration);
            return model;
        }

        [Fact]
        public async Task Master_categories_count_registrations_from_the_server_or_from_the_registration_picks()
        {
            _portal.Tables.CpvRegistrations[7] = new() { Code("031", "03") };
            var fromServer = await LoadComponent(new List<CustomerCPVCategoryDto>(), false);
            var fromPicks = await LoadComponent(new List<CustomerCPVCategoryDto> { Code("091", "09"), Code("092", "09") });

            Assert.Equal(new[] { "03", "09" }, fromServer.MasterCpvCategoriesToShow.Select(c => c.CpvCode));
            // Counts follow the order of the masters: the stored "031" counts 1 under "03" and
            // nothing under "09".
            Assert.Equal(new[] { 1, 0 }, fromServer.SelectedCpvMasterCategoryList.Select(c => c.Count));
            Assert.Equal(new[] { 0, 2 }, fromPicks.SelectedCpvMasterCategoryList.Select(c => c.Count));
            Assert.Equal(2, fromPicks.SelectedMasterCategoriesCpvDictionary["09"].Count);
            // Initializing again with new picks replaces the earlier counts instead of adding to
            // them, so 0 and 2 become 1 and 0.
            await fromPicks.InitializeCpvCategoriesComponent("en", 7, new List<CustomerCPVCategoryDto> { Code("031", "03") }, true);
            Assert.Equal(new[] { 1, 0 }, fromPicks.SelectedCpvMasterCategoryList.Select(c => c.Count));
        }

        [Fact]
        public async Task Expanding_a_master_code_shows_its_cached_subtree_until_going_back()
        {
            var model = await LoadComponent(new List<CustomerCPVCategoryDto>());

            await model.GetCPVCategoriesByCpvCode("03", "en");
            // Added after the first expansion. Seeing only "031" afterwards shows that the subtree
            // came from a cache, not a new fetch.
            _portal.Tables.CpvCodes.Add(Code("032", "03"));
            await model.GoBack();
            // GoBack clears the shown subtree but keeps the cache.
            Assert.Null(model.SelectedCpvCodeCustomerCPVCategoryDtoList);
            await model.GetCPVCategoriesByCpvCode("03", "en");

            Assert.Equal("031", Assert.Single(model.SelectedCpvCodeCustomerCPVCategoryDtoList).CpvCode);
        }

        [Fact]
        public async Task Searching_shows_the_master_categories_of_matching_codes_and_an_empty_search_shows_all()
        {
            _portal.Tables.CpvDescriptions["031"] = "Agricultural products";
            var model = await LoadComponent(new List<CustomerCPVCategoryDto>());

            // Only "031" has a description containing "agri" when case is ignored. The expected
            // result is its master "03", not the sub-code itself.
            await model.SearchCpv("agri", "en");
            Assert.Equal("03", Assert.Single(model.MasterCpvCategoriesToShow).CpvCode);
            // An empty search brings back both master categories.
            await model.SearchCpv("", "en");
            Assert.Equal(2, model.MasterCpvCategoriesToShow.Count);
        }

        [Fact]
        public async Task Saving_registers_the_picks_of_every_master_category_for_the_party()
        {
            var model = await LoadComponent(new List<CustomerCPVCategoryDto> { Code("031", "03") });
            // The dictionary holds a list for each master, so a pick can be added under "09"
            // directly. Saving then writes the picks of all masters, in master order.
            model.SelectedMasterCategoriesCpvDictionary["09"].Add(Code("091", "09"));

            await model.SaveCpv(7);

            Assert.Equal(new[] { "031", "091" }, _portal.Tables.CpvRegistrations[7].Select(r => r.CpvCode));
        }

        [Fact]
        public async Task A_party_sees_its_registrations_and_removes_one_on_the_server()
        {
            var removed = new CustomerCPVCategoryDto { CategoryCPVCode = Guid.NewGuid(), CpvCode = "031" };
            var kept = new CustomerCPVCategoryDto { CategoryCPVCode = Guid.NewGuid(), CpvCode = "091" };
            _portal.Tables.CpvRegistrations[7] = new() { removed, kept };
            // A registration under another id, which must neither show nor be touched.
            _portal.Tables.CpvRegistrations[8] = new() { new CustomerCPVCategoryDto() };
            var model = new CpvNewViewModel(new InMemoryCpvService(_portal.Tables), _portal.Mapper);

            await model.InitializeCpvPage(7, "en");
            await model.RevomeCpv(removed.CategoryCPVCode, 7);

            // The model still lists both registrations after the removal, while the table for id 7
            // loses only the removed one.
            Assert.Equal(TestPortal.Json(new[] { removed, kept }), TestPortal.Json(model.SelectedCpvCategories));
            Assert.Same(kept, Assert.Single(_portal.Tables.CpvRegistrations[7]));
        }

        [Fact]
        public async Task Category_trees_of_loaded_groups_get_parent_links()
        {
            var leaf = new CategoryDto { Code = "0311" };
            _portal.Tables.CpvCategoryGroups.Add(new CpvCategoryGroupDto { Id = "G" });
            _portal.Tables.CpvCategoryTree.Add(new CategoryDto { Code = "03", GroupId = "G", Children = { new CategoryDto { Code = "031", Children = { leaf } } } });
            // A root in group "X", which is not among the loaded groups, so its child is expected
            // to keep a null Parent.
            _portal.Tables.CpvCategoryTree.Add(new CategoryDto { Code = "09", GroupId = "X", Children = { new CategoryDto() } });
            var model = new CpvPageViewModel(new InMemorySettingsService(_portal.Tables), _portal.Mapper);

            await model.InitializeCpvPage();

            Assert.Equal("G", Assert.Single(model.CpvCategoryGroups).Id);
            var root = model.AllCpvCategories[0];
            var child = Assert.Single(root.Children);
            // Parent links run up each level: from child to root and from leaf to child.
            Assert.Same(root, child.Parent);
            Assert.Same(child, Assert.Single(child.Children).Parent);
            Assert.Equal("0311", child.Children.Single().Code);
            Assert.Null(model.AllCpvCategories[1].Children.Single().Parent);
        }
    }
}
