using System;
using System.Linq.Expressions;

namespace Caltafen.uReset.Mobile.Reset.Android
{
    public static class PropertyNameHelpers
    {
        /// <summary>
        /// The name of the property that the expression reads, e.g. "IsLoading" for
        /// () => ViewModel.IsLoading.
        /// </summary>
        public static string PropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
