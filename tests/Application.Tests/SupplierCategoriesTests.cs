/*
 * Runs one supplier category through add, load, localization, update and delete on the supplier
 * categories page model. An in-memory service works over a TestPortal's tables, with languages
 * keyed by the tenant code.
 */
using Application.ViewModels.SupplierCategoriesPageViewModel;
using CosmoONE.PortalService.Dtos;
using Stubs.Backend;
using Xunit;

namespace Application.Tests
{
    public class SupplierCategoriesTests
    {
        private readonly TestPortal _portal = new();

        [Fact]
        public async Task Supplier_categories_load_with_languages_and_are_added_updated_and_deleted()
        {
            var tables = _portal.Tables;
            tables.CustomerLanguages[tables.TenantCode] = new() { new() { Name = "English" } };
            var model = new SupplierCategoriesPageViewModel(_portal.Configuration, new InMemorySupplierCategoriesService(tables), _portal.Options);
            var added = new CustomersCategoryDto { CustomersCategoryLocalizations = new() { new() { LanguageCode = "en", Description = "Steel" } } };

            // Adding stamps the tenant as CustomerCode and a new category code, and copies that
            // code onto each localization.
            Assert.True(await model.AddCategory(added, "en"));
            await model.InitializeModel();

            var stored = Assert.Single(model.SupplierCategoryDtoList);
            Assert.Equal(Guid.Parse(tables.TenantCode), stored.CustomerCode);
            Assert.NotEqual(Guid.Empty, stored.CustomerCategoryCode);
            Assert.Equal(stored.CustomerCategoryCode, stored.CustomersCategoryLocalizations[0].CustomersCategoryCode);
            Assert.Equal("English", Assert.Single(model.LanguageDtoList).Name);

            model.SelectCategory(stored);
            // A new localization takes the selected category's code and starts active.
            var greek = model.FillNewSupplierCategoryLocalizationDto("el");
            Assert.Equal(stored.CustomerCategoryCode, greek.CustomersCategoryCode);
            Assert.True(greek.IsActive);

            var update = new CustomersCategoryDto { CustomerCategoryCode = stored.CustomerCategoryCode, IsActive = true, CustomersCategoryLocalizations = new() { greek } };
            Assert.True(await model.UpdateCategory(update));
            // The update replaces the stored localizations, so only the Greek one remains.
            Assert.Equal("el", Assert.Single(tables.SupplierCategories[0].CustomersCategoryLocalizations).LanguageCode);

            // Delete takes the category code as a string.
            Assert.True(await model.DeleteCategory(stored.CustomerCategoryCode.ToString()));
            Assert.Empty(tables.SupplierCategories);
        }
    }
}
