/*
 * Holds display data for a building document: label, description, author, creation time and its
 * attached multimedium.
 */
using Milanor.Building.Common.Model;
using System;

namespace Milanor.Building.App.Model
{
    public class BuildingDocumentDetails
    {
        public string Label { get; set; }
        public string Description { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public IMultimedium Multimedium { get; set; }
    }
}
