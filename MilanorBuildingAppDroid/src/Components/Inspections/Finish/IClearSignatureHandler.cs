/*
 * Declares a callback clearing the signature for a contact id.
 */
namespace Milanor.Building.App.Droid.Components.Inspections.Finish
{
    public interface IClearSignatureHandler
    {
        void ClearSignature(int contactId);
    }
}
