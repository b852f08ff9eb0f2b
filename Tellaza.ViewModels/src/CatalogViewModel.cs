/*
 * Builds a fixed, in-memory machine catalog for the view layer. GetCatalogsInformation creates a
 * new list on every call and fills it with eight hard-coded CatalogModel entries. Each entry pairs
 * a machine name and variant with relative paths to its photo, accessories sheet, certification
 * image, documentation page and dimension drawing. Nothing is read from a repository or cached, so
 * each caller gets its own list and can change it without affecting other callers.
 */
namespace Tellaza.ViewModels
{
    using System.Collections.Generic;
    using CommonServiceLocator;
    using Tellaza.Data.Models;
    using Acr.UserDialogs;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Views;

    /// <summary>
    /// View model behind the catalog screen. Its only data method builds the catalog in code and
    /// needs none of the injected services.
    /// </summary>
    public class CatalogViewModel : ViewModelBase
    {
        INavigationService _navigationService;
        IUserDialogs _userDialogs;

        /// <summary>
        /// Receives its services from the container and stores them as given, without null checks.
        /// </summary>
        public CatalogViewModel(INavigationService navigationService, IUserDialogs userDialogs)        {
            _navigationService = navigationService;
            _userDialogs = userDialogs;
        }

        // Make the catalog informations
        public List<CatalogModel> GetCatalogsInformation()
        {
            // A new list is allocated per call, so adding, removing or reordering entries in one
            // result never shows up in another result.
            var catalogModel = new List<CatalogModel>();

            // Entries keep this insertion order, and the view shows them in that order. Asset
            // paths are relative and grouped under a folder named after the machine.
            catalogModel.Add(new CatalogModel()
            {
                MachineName = "DPM 30",
                MachineDetailName = "110V/220V/Petrol",
                PhotoLink = "DPM 30/Image.png",
                AccessoriesLink = "DPM 30/Accessories.png",
                CertificationLink = "DPM 30/certificate.png",
                DetailsLink = "DPM 30/Documentation.html",
                DimensionLInk = "DPM 30/"
            });


            catalogModel.Add(new CatalogModel()
            {
                MachineName = "TG 30-20",
                MachineDetailName = "SE",
                PhotoLink = "TG 30-20/Image.png",
                AccessoriesLink = "TG 30-20/Accessori/Accessories.png",
                CertificationLink = "TG 30-20/Certificazioni/certificate.png",
                DetailsLink = "TG 30-20/Documentation.html",
                DimensionLInk = "TG 30-20/Dimension.jpg",
            });

            // This entry and the next share MachineName "TG 63-100". Only MachineDetailName and
            // the "Dyn" or "Stat Dyn" subfolder tell them apart, so code that looks up an entry by
            // name alone gets two matches.
            catalogModel.Add(new CatalogModel()
            {
                MachineName = "TG 63-100",
                MachineDetailName = "Dinamica",
                PhotoLink = "TG 63-100/Dyn/Image.jpg",
                AccessoriesLink = "TG 63-100/Accessori/Accessories.png",
                CertificationLink = "TG 63-100/Certificazioni/certificate.png",
                DetailsLink = "TG 63-100/Dyn/Documentation.html",
                DimensionLInk = "TG 63-100/Dyn/Dimension.jpg",
            });

            // Uses the same accessories and certification images as the "Dinamica" variant above.
            // Only the photo, documentation and dimension paths differ.
            catalogModel.Add(new CatalogModel()
            {
                MachineName = "TG 63-100",
                MachineDetailName = "Statica Dinamica",
                PhotoLink = "TG 63-100/Stat Dyn/Image.jpg",
                AccessoriesLink = "TG 63-100/Accessori/Accessories.png",
                CertificationLink = "TG 63-100/Certificazioni/certificate.png",
                DetailsLink = "TG 63-100/Stat Dyn/Documentation.html",
                DimensionLInk = "TG 63-100/Stat Dyn/Dimension.jpg",
            });

            // Both "TG 63-150/200" variants use assets from the "TG 63-150" folder. They are told
            // apart by certificate150 for this entry and certificate200 for the next.
            catalogModel.Add(new CatalogModel()
            {
                MachineName = "TG 63-150/200",
                MachineDetailName = "Statica",
                PhotoLink = "TG 63-150/Stat/Image.jpg",
                AccessoriesLink = "TG 63-150/Accessori/Accessories.png",
                CertificationLink = "TG 63-150/Certificazioni/certificate150.png",
                DetailsLink = "TG 63-150/Stat/Documentation.html",
                DimensionLInk = "TG 63-150/Stat/Dimension.jpg",
            });

            catalogModel.Add(new CatalogModel()
            {
                MachineName = "TG 63-150/200",
                MachineDetailName = "Statica Dinamica",
                PhotoLink = "TG 63-150/Stat Dyn/Image.jpg",
                AccessoriesLink = "TG 63-150/Accessori/Accessories.png",
                CertificationLink = "TG 63-150/Certificazioni/certificate200.png",
                DetailsLink = "TG 63-150/Stat Dyn/Documentation.html",
                DimensionLInk = "TG 63-150/Stat Dyn/Dimension.jpg",
            });

            // Both "TG 73-200" variants share one accessories image and one certification image.
            // Their per-variant files sit under "Stat" and "Stat Dyn".
            catalogModel.Add(new CatalogModel()
            {
                MachineName = "TG 73-200",
                MachineDetailName = "Statica",
                PhotoLink = "TG 73-200/Stat/Image.jpg",
                AccessoriesLink = "TG 73-200/Accessori/Accessories.png",
                CertificationLink = "TG 73-200/Certificazioni/certificate.png",
                DetailsLink = "TG 73-200/Stat/Documentation.html",
                DimensionLInk = "TG 73-200/Stat/Dimension.jpg",
            });

            catalogModel.Add(new CatalogModel()
            {
                MachineName = "TG 73-200",
                MachineDetailName = "Statica Dinamica",
                PhotoLink = "TG 73-200/Stat Dyn/Image.jpg",
                AccessoriesLink = "TG 73-200/Accessori/Accessories.png",
                CertificationLink = "TG 73-200/Certificazioni/certificate.png",
                DetailsLink = "TG 73-200/Stat Dyn/Documentation.html",
                DimensionLInk = "TG 73-200/Stat Dyn/Dimension.jpg",
            });

            // Returns the complete list of eight entries. It is never null and never empty.
            return catalogModel;
        }
    }
}
