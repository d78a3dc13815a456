/*
 * Copies a partner's name, description and website address out of the DTO when it is built, and
 * opens that stored address when its command runs.
 */
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using Prism.Commands;

namespace DRALETO.Mobile.ViewModels
{
    /// <summary>
    /// One partner row that can open the partner's website.
    /// </summary>
    public class PartnerViewModel : BaseListViewElement
    {
        private readonly WebsiteService _websiteService;

        public string PartnerName { get; }

        public string PartnerDescription { get; }

        public string PartnerWebsite { get; }

        public DelegateCommand OpenWebsiteCommand => new DelegateCommand(() => _websiteService.OpenLink(PartnerWebsite));

        public PartnerViewModel(WebsiteService websiteService, PartnerDto partner)
        {
            _websiteService = websiteService;
            PartnerName = partner.Text;
            PartnerDescription = partner.Description;
            // The address is read once here, so a later change to the DTO does not reach the
            // command.
            PartnerWebsite = partner.WebsiteUrl;
        }
    }
}
