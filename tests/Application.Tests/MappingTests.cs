/*
 * Checks the mapping configuration exposed by TestPortal.Mapper. DTOs map to view models, nested
 * category children map at every level, and a paged result gets its page count. Each test maps a
 * hand-built DTO and compares selected fields of the result.
 */
using Application.ViewModels.CategoryViewModel;
using Application.ViewModels.CustomerViewModel;
using Application.ViewModels.OrganizationViewModel;
using Application.ViewModels.PageResult;
using Application.ViewModels.SettingsViewModel;
using Application.ViewModels.UserViewModel;
using CosmoONE.Common.Utilities.Base;
using CosmoONE.PortalService.Dtos;
using Xunit;

namespace Application.Tests
{
    public class MappingTests
    {
        private readonly TestPortal _portal = new();

        [Fact]
        public void Profile_maps_category_trees_users_organizations_customers_and_lookups_to_view_models()
        {
            // A three-level tree, so the mapping must carry children below the first level.
            var tree = new CategoryDto
            {
                Id = 1, Code = "03000000", GroupId = "G1",
                Children = { new CategoryDto { Id = 2, Code = "03100000", Children = { new CategoryDto { Id = 3 } } } }
            };
            var user = new UserDto { Id = 7, OrganizationId = 3, UserName = "ann@acme.test", IsSupplier = true };

            var mapped = _portal.Mapper.Map<List<CategoryViewModel>>(new List<CategoryDto> { tree });
            var mappedUser = _portal.Mapper.Map<UserViewModel>(user);

            var child = Assert.Single(mapped[0].Children);
            Assert.Equal("G1", mapped[0].GroupId);
            Assert.Equal("03100000", child.Code);
            Assert.Equal(3, Assert.Single(child.Children).Id);
            Assert.Equal(7, mappedUser.Id);
            Assert.Equal("ann@acme.test", mappedUser.UserName);
            Assert.True(mappedUser.IsSupplier);
            // Nested objects such as VatCountry are mapped as well, not only top-level fields.
            Assert.Equal("EL", _portal.Mapper.Map<OrganizationViewModel>(new OrganizationDto { VatCountry = new() { Code = "EL" } }).VatCountry.Code);
            Assert.Equal("portal.test", _portal.Mapper.Map<CustomerViewModel>(new CustomerDto { DomainName = "portal.test" }).DomainName);
            Assert.Equal("Greece", Assert.Single(_portal.Mapper.Map<List<CountryViewModel>>(new List<CountryDto> { new() { Name = "Greece" } })).Name);
        }

        [Fact]
        public void Mapped_page_result_counts_pages_rounding_up()
        {
            // 21 items in pages of 10 fill two pages and leave 1 over, so the page count rounds up
            // to 3.
            var page = new PageResult<MiniViewUserDto> { Items = new List<MiniViewUserDto>(), TotalItems = 21, PageSize = 10, CurrentPage = 1 };

            // The mapped result must also keep TotalItems unchanged.
            var mapped = _portal.Mapper.Map<PageResultDto<MiniViewUserDto>>(page);

            Assert.Equal(3, mapped.TotalPages);
            Assert.Equal(21, mapped.TotalItems);
        }
    }
}
