// The app's stored Favourite and its FavouriteType, not the API models of the same names.
global using Favourite = WelvoTec.WelneNor.Data.Models.Favourite;
global using FavouriteType = WelvoTec.WelneNor.Data.Models.FavouriteType;
