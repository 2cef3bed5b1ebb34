/*
 * Declares an asynchronous media download sync; the progress reporter is optional.
 */
using Milanor.Building.App.Model;
using System;
using System.Threading.Tasks;

namespace Milanor.Building.App.DAL
{
    internal interface IMultimediaDownloadSync
    {
        Task Sync(IProgress<SyncProgress> progress = null);
    }
}
