/*
 * Takes an object out of play: detaches it, unregisters it and every entity below it, then
 * destroys its GameObject.
 */
namespace Core.Enitites
{
    /// <summary>
    /// Takes objects out of play.
    /// </summary>
    public class TrashSystem : IEntity
    {
        public void Dump(IObject iObject)
        {
            iObject.SetParent(null);
            foreach (var entity in iObject.GetComponentsInChildren<IEntity>(true))
                entity.SetISystem(null);
            Destroy(iObject.gameObject);
        }
    }
}
