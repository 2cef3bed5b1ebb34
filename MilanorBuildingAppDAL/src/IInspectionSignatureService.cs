/*
 * Declares listing an inspection's signatures, adding one for a contact from picture data, and
 * deleting one by id.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    public interface IInspectionSignatureService
    {
        List<InspectionSignatureDetail> SignaturesByInspection(int inspectionId);
        Task<InspectionSignature> Add(int inspectionId, int contactId, PictureData signatureData);
        void Delete(int inspectionSignatureId);
    }
}
