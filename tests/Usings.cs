global using System.Collections.Generic;
global using System.Linq;
global using UnityEngine;
global using UnityEngine.UI;
global using Xunit;
