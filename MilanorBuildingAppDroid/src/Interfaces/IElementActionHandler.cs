/*
 * Declares a callback pairing an action Guid with an element structure id.
 */
using System;

namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IElementActionHandler
    {
        void OnSelectElementAction(Guid actionId, int elementStructureId);
    }
}
