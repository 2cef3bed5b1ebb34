/*
 * Stores and reads the signatures taken during an inspection, each one linking an inspection and a
 * contact to a signature image kept as a multimedium record. Reading loads the inspection's
 * non-deleted signature rows, attaches their images through the multimedium service, and then
 * pairs each row with its contact. Adding inserts the image first, so that the Id it holds
 * afterwards can be copied onto the new signature row; deleting removes the row and then its
 * image. In each public method, any failure is passed to HandleException with a message naming the
 * ids involved, and its result is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Common.Enums;

namespace Milanor.Building.App.DAL
{
    internal class InspectionSignatureService : BaseService, IInspectionSignatureService
    {
        private readonly IMultimediumService _multimediumService;
        private readonly IContactService _contactService;

        public InspectionSignatureService(IMultimediumService multimediumService, IContactService contactService,
            IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {
            _multimediumService = multimediumService;
            _contactService = contactService;
        }

        /// <summary>
        /// Returns one detail for each non-deleted signature of the inspection, in the order the
        /// table query yields them. An inspection with no signatures gives an empty list, not null.
        /// </summary>
        public List<InspectionSignatureDetail> SignaturesByInspection(int inspectionId)
        {
            try
            {
                var inspectionSignatures = Database.Table<InspectionSignature>()
                    .Where(i => i.InspectionId == inspectionId && i.IsDeleted == false)
                    .ToList();
                foreach (var inspectionSignature in inspectionSignatures)
                {
                    // Rows without a MultimediumId keep Multimedium unset rather than causing a
                    // lookup. The false argument is passed through to Get unchanged.
                    if (inspectionSignature.MultimediumId.HasValue)
                    {
                        inspectionSignature.Multimedium =
                            _multimediumService.Get(inspectionSignature.MultimediumId.Value, false);
                    }
                }

                var inspectionSignatureDetails = new List<InspectionSignatureDetail>();
                foreach (var inspectionSignature in inspectionSignatures)
                {
                    // Each detail costs a separate contact lookup by ContactId, so ten signatures
                    // mean ten calls to the contact service.
                    inspectionSignatureDetails.Add(new InspectionSignatureDetail
                        {
                            Contact = _contactService.Get(inspectionSignature.ContactId),
                            InspectionSignature = inspectionSignature
                        }
                    );
                }

                return inspectionSignatureDetails;
            }
            catch (Exception e)
            {
                throw HandleException(e,
                    $"Error retrieving list of inspectionsignatures for inspectionid:'{inspectionId}'");
            }
        }

        /// <summary>
        /// Builds the image record with type Signature and the local current time, then stores the
        /// image data with it before creating the signature row. RefusesdToSign is set to false
        /// because signature data is supplied.
        /// </summary>
        public async Task<InspectionSignature> Add(int inspectionId, int contactId, PictureData signatureData)
        {
            try
            {
                var signatureMultimedium = new Multimedium
                {
                    Type = MultimediumType.Signature,
                    DateTaken = DateTime.Now
                };
                await _multimediumService.Insert(signatureMultimedium, signatureData).ConfigureAwait(false);
                // This must come after the awaited Insert, because MultimediumId is read from
                // signatureMultimedium.Id at this point and must hold the value Insert left there.
                var inspectionSignature = new InspectionSignature
                {
                    InspectionId = inspectionId,
                    ContactId = contactId,
                    Multimedium = signatureMultimedium,
                    MultimediumId = signatureMultimedium.Id,
                    RefusesdToSign = false
                };
                await Database.InsertAsync(inspectionSignature, false);
                return inspectionSignature;
            }
            catch (Exception e)
            {
                throw HandleException(e,
                    $"Error adding inspectionsignature for inspectionid:'{inspectionId}' and contactId:'{contactId}'");
            }
        }


        /// <summary>
        /// The row is fetched before it is deleted so that its MultimediumId is still known when
        /// the image is removed afterwards.
        /// </summary>
        public void Delete(int inspectionSignatureId)
        {
            try
            {
                var inspectionSignature =
                    Database.Get<InspectionSignature>(inspectionSignatureId, false);
                Database.Delete<InspectionSignature>(inspectionSignatureId);

                // Signatures that have no image skip the multimedium delete.
                if (inspectionSignature.MultimediumId.HasValue)
                {
                    _multimediumService.Delete(inspectionSignature.MultimediumId.Value);
                }
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Error deleting inspectionsignature with id:'{inspectionSignatureId}'");
            }
        }
    }
}
