using UnityEngine;

/// <summary>
/// Prefabs that travel between stages. The popsicle mould, as Freezing, Packaging and Selling
/// take it apart:
///   mould                    (Mould, PopsicleData once filled)
///     [0] body               renderer with a "Mould" material; Freezing's collider comes from it
///         [0] 雪糕           the ice body; [0] 冰冻 the frost, hidden until Freezing
///         [1] mould          [0] StickParent (the stick becomes its child 0), [1] StickPos,
///                            [2..4] ice layers (child 0 liquid model, child 1 finished model),
///                            empty (y scale 0) and, but the first, off until poured
///     [1] FruitParent        the fruit pieces put into the mould
///     [2] effect             shown when the mould is full
/// Packaging regroups body's children and FruitParent; Selling takes the stick from StickParent.
/// </summary>
public static class Props {

    public static GameObject Mould(string name) {
        return Scenery.Prefab(() => {
            var mould = new GameObject(name);
            var body = Scenery.Obj("body", mould);
            Renderer(body, "Mould");
            var ice = Scenery.Obj("雪糕", body);
            Renderer(ice, "雪糕");
            var frost = Scenery.Obj("冰冻", ice);
            Renderer(frost, "冰冻");
            frost.SetActive(false);
            var inner = Scenery.Obj("mould", body);
            var data = mould.AddComponent<Mould>();
            data.StickParent = Scenery.Obj("StickParent", inner, new Vector3(0, 0.6f, 0)).transform;
            data.StickPos = Scenery.Obj("StickPos", inner, new Vector3(0, 0.6f, 0)).transform;
            data.IceGream = new GameObject[3];
            for (int i = 0; i < 3; i++) {
                var layer = Scenery.Obj("layer" + i, inner, new Vector3(0, 0.15f * i, 0));
                layer.transform.localScale = new Vector3(1, 0, 1);
                var liquid = Scenery.Obj("liquid", layer);
                Renderer(liquid, "juice");
                liquid.SetActive(false);
                Renderer(Scenery.Obj("finished", layer), "ice");
                layer.SetActive(i == 0);
                data.IceGream[i] = layer;
            }
            data.FruitParent = Scenery.Obj("FruitParent", mould);
            data.FruitPos = new System.Collections.Generic.List<Transform>();
            data.effect = Scenery.Obj("effect", mould);
            data.effect.SetActive(false);
            return mould;
        });
    }

    public static MeshRenderer Renderer(GameObject go, string material) {
        go.AddComponent<MeshFilter>();
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material(Shader.Find("Standard")) { name = material };
        return renderer;
    }
}
