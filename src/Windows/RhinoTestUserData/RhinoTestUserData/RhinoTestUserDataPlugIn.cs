using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.PlugIns;

namespace RhinoTestUserData
{
  ///<summary>
  /// <para>Every RhinoCommon .rhp assembly must have one and only one PlugIn-derived
  /// class. DO NOT create instances of this class yourself. It is the
  /// responsibility of Rhino to create an instance of this class.</para>
  ///</summary>
  public class RhinoTestUserDataPlugIn : PlugIn
  {
    public static RhinoTestUserDataPlugIn Instance { get; private set; }
    public RhinoTestUserDataPlugIn()
    {
      Instance = this;
    }

    protected override LoadReturnCode OnLoad(ref string errorMessage)
    {
      // Subscribed once at load and never removed, so stored centers follow every transform in any
      // document.
      RhinoDoc.BeforeTransformObjects += OnBeforeTransformObjects;

      return base.OnLoad(ref errorMessage);
    }

    void OnBeforeTransformObjects(object sender, RhinoTransformObjectsEventArgs e)
    {
      foreach (var obj in e.Objects)
      {
        if (!obj.Geometry.UserDictionary.ContainsKey("TestUserData.BBoxCenter"))
          continue;

        Point3d bboxCenter = obj.Geometry.UserDictionary.GetPoint3d("TestUserData.BBoxCenter", Point3d.Unset);
        if (bboxCenter == Point3d.Unset)
          continue;

        bboxCenter.Transform(e.Transform);

        // Point3d is a value type, so the transformed copy must be written back under the same
        // key.
        obj.Geometry.UserDictionary.Set("TestUserData.BBoxCenter", bboxCenter);
      }
    }
  }
}
