/*
 * Presents one resource entry as a list item. It copies the name, description and phone number
 * into bindable properties and keeps the source record for its link. Its commands open the link
 * through the website service or hand the phone number to the device's dialer.
 */
using DRALETO.DTO.DatabaseDtos;
using DRALETO.Mobile.Controls;
using DRALETO.Mobile.Services;
using Prism.Commands;
using System;
using Xamarin.Essentials;

namespace DRALETO.Mobile.ViewModels
{
    public class ResourceViewModel : BaseListViewElement
    {
        private readonly WebsiteService _websiteService;

        private string _resourceName;
        public string ResourceName
        {
            get { return _resourceName; }
            set { SetProperty(ref _resourceName, value); }
        }

        private string _resourceDescription;
        public string ResourceDescription
        {
            get { return _resourceDescription; }
            set { SetProperty(ref _resourceDescription, value); }
        }

        private string _resourcePhoneNumber;
        public string ResourcePhoneNumber
        {
            get { return _resourcePhoneNumber; }
            set { SetProperty(ref _resourcePhoneNumber, value); }
        }

        private ResourceDto _resource;

        /// <summary>
        /// Read from the record on each access rather than copied, unlike the other displayed
        /// values.
        /// </summary>
        public string Link => _resource.Link;

        public DelegateCommand OpenResourceCommand 
        { 
            get => new DelegateCommand(OpenResource); 
        }

        public DelegateCommand OpenPhoneDialerCommand
        {
            get => new DelegateCommand(OpenPhoneDialer);
        }

        public ResourceViewModel(WebsiteService websiteService, ResourceDto resource)
        {
            _websiteService = websiteService;
            _resource = resource;

            ResourceName = resource.Name;
            ResourceDescription = resource.Text;
            ResourcePhoneNumber = resource.PhoneNumber;
        }

        public void OpenResource() 
        { 
            _websiteService.OpenLink(_resource.Link);
        }

        /// <summary>
        /// Every failure from the dialer is caught and ignored, so a missing number or an
        /// unsupported device makes the tap do nothing visible.
        /// </summary>
        public void OpenPhoneDialer()
        {
            try
            {
                PhoneDialer.Open(_resourcePhoneNumber);
            }
            catch (ArgumentNullException)
            {
                // Number was null or white space
            }
            catch (FeatureNotSupportedException)
            {
                // Phone Dialer is not supported on this device.
            }
            catch (Exception)
            {
                // Other error has occurred.
            }
        }
    }
}
