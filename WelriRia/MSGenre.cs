/*
 * Genre that adds no fields to MSBase and only narrows equality, so a genre equals only another
 * MSGenre that the base also finds equal.
 */
namespace WelriRia {
    public class MSGenre : MSBase {

        public MSGenre() {}
        
        public MSGenre(long msId, string name, string contentUri) :
            base(msId, name, contentUri) {
        }

        public MSGenre(MSGenre obj) : base(obj) {}

        public override bool Equals(MSBase item) {
            if (item == null) return false;
            if (!(item is MSGenre))return false;
            if (base.Equals(item)) return true;
            return false;
        }
    }
}
