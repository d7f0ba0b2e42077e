/*
 * Wraps a product name and builds from it the sprite name and the header and description
 * localization keys. The localized texts are looked up through Localization.Get on each read.
 */
namespace MiroLor.Blitz
{
    public class Model_Product
    {
        private string _name;

        public Model_Product(string name)
        {
            this._name = name;
        }

        public string spriteName { get { return "FBBZUI_Product_" + this._name; } }
        public string keyHeader { get { return "ProductHeader_" + this._name; } }
        public string keyDescription { get { return "ProductDescription_" + this._name; } }
        public string stringHeader { get { return Localization.Get(this.keyHeader); } }
        public string stringDescription { get { return Localization.Get(this.keyDescription); } }
    }
}
