/*
 * Plain settings for one integration: whether it is enabled, the URL to call, the integrated
 * service and the event it is tied to.
 */
using AutoMapper;
using CosmoONE.PortalService.Dtos;
using SDK.Interfaces.Organization;
using Microsoft.AspNetCore.Components;
using static CosmoONE.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.IntegrationViewModel
{
    public class IntegrationSettingViewModel
    {
        public bool Enabled { get; set; }
        public string ActionUrl { get; set; } = string.Empty;
        public ViewServiceDto IntegratedService { get; set; } = new ViewServiceDto();
        public IntegrationEventDto ActionEvent { get; set; } = new IntegrationEventDto();

    }
}
