namespace Caltafen.uReset.Mobile.Reset.Android
{
    public enum BindingMode
    {
        /// <summary>
        /// The view follows the source property.
        /// </summary>
        OneWay,

        /// <summary>
        /// The view follows the source property, and the view's changes are written back to it.
        /// </summary>
        TwoWay
    }
}
