// Stand-in for Rhino and RhinoCommon: only what the RhinoTestUserData plug-in calls,
// and a host that loads it and runs typed commands (see README.md).
using System.Globalization;
using System.Reflection;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.PlugIns;

namespace Rhino
{
  public class RhinoDoc
  {
    public static event EventHandler<RhinoTransformObjectsEventArgs> BeforeTransformObjects;
    internal static RhinoDoc Active;
    internal List<RhinoObject> Objects = [];

    static void Main(string[] args)
    {
      var types = Assembly.LoadFrom(args[0]).GetTypes();
      var error = "";
      foreach (var type in types.Where(t => t.IsSubclassOf(typeof(PlugIn))))
        ((PlugIn)Activator.CreateInstance(type)).Load(ref error);
      var commands = types.Where(t => t.IsSubclassOf(typeof(Command))).Select(t => (Command)Activator.CreateInstance(t)).ToDictionary(c => c.EnglishName);
      var doc = Active = new RhinoDoc();
      while (Console.ReadLine() is { } line)
      {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
          continue;
        if (words[0] == "Polyline")
        {
          doc.Objects.Add(new RhinoObject { Geometry = new GeometryBase { Points = words.Skip(1).Select(Point3d.Parse).ToArray() } });
          Console.WriteLine($"Added object {doc.Objects.Count - 1}");
        }
        else if (words[0] == "Move")
        {
          var xform = new Transform { Offset = Point3d.Parse(words[1]) };
          BeforeTransformObjects?.Invoke(doc, new RhinoTransformObjectsEventArgs { Objects = doc.Objects.ToArray(), Transform = xform });
          foreach (var obj in doc.Objects)
            foreach (ref var point in obj.Geometry.Points.AsSpan())
              point.Transform(xform);
        }
        else if (commands.TryGetValue(words[0], out var command))
          Console.WriteLine(command.Run(doc));
        else
          Console.WriteLine($"Unknown command: {words[0]}");
      }
    }
  }
}

namespace Rhino.Commands
{
  public enum Result { Success, Cancel, Failure }
  public enum RunMode { Interactive }

  public abstract class Command
  {
    public abstract string EnglishName { get; }
    protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);
    internal Result Run(RhinoDoc doc) => RunCommand(doc, RunMode.Interactive);
  }
}

namespace Rhino.PlugIns
{
  public enum LoadReturnCode { Success }

  public abstract class PlugIn
  {
    protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;
    internal LoadReturnCode Load(ref string errorMessage) => OnLoad(ref errorMessage);
  }
}

namespace Rhino.DocObjects
{
  public class RhinoObject
  {
    public GeometryBase Geometry { get; internal set; }
    // The geometry is changed in place, so it is already kept.
    public bool CommitChanges() => true;
  }

  public class ObjRef
  {
    internal RhinoObject Picked;
    public RhinoObject Object() => Picked;
  }

  public class RhinoTransformObjectsEventArgs : EventArgs
  {
    public RhinoObject[] Objects { get; internal init; }
    public Transform Transform { get; internal init; }
  }
}

namespace Rhino.Geometry
{
  public record struct Point3d(double X, double Y, double Z)
  {
    public static readonly Point3d Unset = new(double.MinValue, double.MinValue, double.MinValue);
    public void Transform(Transform xform) => (X, Y, Z) = (X + xform.Offset.X, Y + xform.Offset.Y, Z + xform.Offset.Z);

    internal static Point3d Parse(string text)
    {
      var v = text.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
      return new(v[0], v[1], v[2]);
    }
  }

  public struct BoundingBox
  {
    internal Point3d Min, Max;
    public Point3d Center => new((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);
  }

  // A translation: the one transform that Move makes.
  public struct Transform
  {
    internal Point3d Offset;
  }

  public class GeometryBase
  {
    internal Point3d[] Points;
    public Collections.ArchivableDictionary UserDictionary { get; } = new();

    /// <summary>
    /// The accurate argument is ignored, so the box is always the exact extent of the points,
    /// whereas Rhino may return a looser box when it is false.
    /// </summary>
    public BoundingBox GetBoundingBox(bool accurate) => new()
    {
      Min = new(Points.Min(p => p.X), Points.Min(p => p.Y), Points.Min(p => p.Z)),
      Max = new(Points.Max(p => p.X), Points.Max(p => p.Y), Points.Max(p => p.Z))
    };
  }
}

namespace Rhino.Collections
{
  public class ArchivableDictionary
  {
    Dictionary<string, Point3d> items = new();
    public bool ContainsKey(string key) => items.ContainsKey(key);
    public Point3d GetPoint3d(string key, Point3d defaultValue) => items.GetValueOrDefault(key, defaultValue);
    public void Set(string key, Point3d value) => items[key] = value;
  }
}

namespace Rhino.Input
{
  public enum GetResult { Cancel, Object }
}

namespace Rhino.Input.Custom
{
  public class GetObject
  {
    string prompt;
    ObjRef[] picks;
    public void SetCommandPrompt(string prompt) => this.prompt = prompt;
    public ObjRef Object(int index) => picks[index];

    /// <summary>
    /// Instead of an interactive pick, this reads one console line as an object index, and gives
    /// Cancel for anything that is not a valid index.
    /// </summary>
    public GetResult Get()
    {
      Console.WriteLine(prompt);
      var objects = RhinoDoc.Active.Objects;
      if (!int.TryParse(Console.ReadLine(), out var n) || n < 0 || n >= objects.Count)
        return GetResult.Cancel;
      picks = [new ObjRef { Picked = objects[n] }];
      return GetResult.Object;
    }
  }
}

namespace Rhino.UI
{
  public enum ShowMessageButton { OK }
  public enum ShowMessageIcon { Information, Warning }

  public static class Dialogs
  {
    /// <summary>
    /// This prints the title and message to the console and ignores the buttons and icon, whereas
    /// Rhino shows a modal message box.
    /// </summary>
    public static void ShowMessage(string message, string title, ShowMessageButton buttons, ShowMessageIcon icon) => Console.WriteLine($"{title}\n{message}");
  }
}
