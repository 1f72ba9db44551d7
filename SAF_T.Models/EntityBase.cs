/*
 * Abstract base that gives derived models such as Computer an integer ID.
 */
namespace SAF_T.Models {

    public abstract class EntityBase {
        public int ID { get; set; }
    }
}
