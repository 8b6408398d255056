using UnityEngine;

namespace Host
{
    // The starting objects of each scene: the least that lets the scripts run, made in an order that
    // lets each Start find what it looks for (the engine's scenes themselves are not written).
    public static class Scenes
    {
        public static void Register()
        {
            PlayerLoop.Scenes["InitGameScene"] = () =>
            {
                new GameObject("Canvas");
                Camera(new Vector3(0, 1, -10), 0);
                new GameObject("Main").AddComponent<Main>();
            };
            PlayerLoop.Scenes["ReceiveTask"] = () =>
            {
                Level(Vector3.zero);
                var npc = new GameObject("NPC");
                npc.transform.position = new Vector3(-6, 0, 0);
                var prompt = new GameObject("DialogObject");
                prompt.transform.SetParent(npc.transform, false);
                npc.AddComponent<NpcDialog>().DialogObject = prompt;
            };
            PlayerLoop.Scenes["FirstTaskScene"] = () => Level(new Vector3(15, 0, 10));
            PlayerLoop.Scenes["CarbonScene"] = () => Level(Vector3.zero);
        }

        // Ground whose top is y = 0, the UI, the player and a camera behind and above the spawn.
        static void Level(Vector3 spawn)
        {
            var ground = new GameObject("Ground");
            BoxCollider box = ground.AddComponent<BoxCollider>();
            box.size = new Vector3(1000, 1, 1000);
            box.center = new Vector3(0, -0.5f, 0);
            new GameObject("MainUI").AddComponent<MainUI>();
            new GameObject("MainPlayer").AddComponent<MainPlayer>();
            Camera(spawn + new Vector3(0, 4, -6), 30).AddComponent<CameraText>();
        }

        static GameObject Camera(Vector3 position, float tilt)
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = position;
            camera.transform.rotation = Quaternion.Euler(tilt, 0, 0);
            return camera;
        }
    }
}
