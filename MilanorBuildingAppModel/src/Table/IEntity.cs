/*
 * Gives table entities an integer id that may be null.
 */
namespace Milanor.Building.App.Model.Table
{
    public interface IEntity
    {
        int? Id { get; set; }
    }
}
