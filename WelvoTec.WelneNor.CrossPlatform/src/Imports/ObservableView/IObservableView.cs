using System.ComponentModel;
using WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView.Sorting;


namespace WelvoTec.WelneNor.CrossPlatform.Imports.ObservableView
{
    //IT IS SET TO INTERNAL ON PURPOSE - I AM NOT HAPPY WITH THE FILTERING CAPABILITIES - THERE ARE A NUMBER OF IMPORTANT FEATURES MISSING
    internal interface IObservableView
    {
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The result is nullable: null means the property has no order specification, and
        /// otherwise it is the direction it was added with.
        /// </summary>
        OrderDirection? GetSortSpecification(string propertyName);

        void AddOrderSpecification(string propertyName, OrderDirection orderDirection = OrderDirection.Ascending);

        void RemoveOrderSpecification(string propertyName);

        void ClearOrderSpecifications();
    }
}
