// The namespaces most test files use.
global using System.Linq;
global using Dorrimex.UI;
global using Game;
global using UI;
global using UI.UIComponents;
global using UnityEngine;
global using Xunit;
