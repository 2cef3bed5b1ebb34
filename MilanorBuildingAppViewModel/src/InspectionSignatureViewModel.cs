/*
 * Records a contact's signature on an inspection in two steps. Load stores the inspection and
 * contact ids in fields, and Sign later passes them with the signature to the signature service,
 * so Load must come first. Both methods route failures through HandleException and throw the
 * exception it returns.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel
{
    public class InspectionSignatureViewModel : BaseViewModel
    {
        /// <summary>
        /// Both ids stay 0 until Load runs; Sign uses whatever values the last Load stored.
        /// </summary>
        private int _inspectionId;
        private int _contactId;

        private readonly IInspectionSignatureService _inspectionSignatureService;

        public InspectionSignatureViewModel(IInspectionSignatureService inspectionSignatureService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
        {
            _inspectionSignatureService = inspectionSignatureService;
            Title = Localization.Signature;
        }

        public async Task Load(int inspectionId, int contactId)
        {
            try
            {
                await Task.Run(() =>
                {
                    _inspectionId = inspectionId;
                    _contactId = contactId;
                    // Title is also set in the constructor, so it holds the same value before and
                    // after Load.
                    Title = Localization.Signature;
                });
            }
            catch (Exception ex)
            {
                // The message reads the fields, which may still hold ids from an earlier Load if
                // the failure came before they were assigned.
                throw HandleException(ex, $"Failed to sign inspection with id '{_inspectionId}' for contact with id '{_contactId}'");
            }
        }

        public async Task Sign(PictureData signature)
        {
            try
            {
                // The signature is sent with the stored ids, not with arguments, so one instance
                // signs for exactly one inspection/contact pair at a time.
                await _inspectionSignatureService.Add(_inspectionId, _contactId, signature);
            }
            catch (Exception ex)
            {
                throw HandleException(ex, $"Failed to sign inspection with id '{_inspectionId}' for contact with id '{_contactId}'");
            }
        }
    }
}
