// Lets the tests reach the host's prefab assets and scenes.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
