/*
 * A disposable transaction scope that exposes Complete alongside IDisposable's Dispose.
 */
using System;

namespace Milanor.Building.App.DAL
{
    public interface ITransactionScope : IDisposable
    {
        void Complete();
    }
}
