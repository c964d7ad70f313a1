/*
 * Reconfigures a space scene for a close-up view: it hides the ship and moves the planet,
 * asteroids, stars and background plane to fixed local poses. It then layers two cameras. The main
 * camera clears only depth, and the stars camera, drawn first at depth -3, clears to the main
 * camera's former background colour.
 */
using UnityEngine;

public class RDSpaceBackground : MonoBehaviour
{
    public Camera starsCam;

    public Camera mainCam;

    public Transform planet;

    public ParticleSystem stars;

    public ParticleSystem asteroids;

    public Transform bgPlane;

    public GameObject ship;

    public void SwitchToCloseupMode()
    {
        ship.SetActive(false);

        planet.localPosition = new Vector3(-500, -97, -3070);
        planet.localRotation = Quaternion.Euler(0, -100, -72);

        asteroids.transform.localPosition = new Vector3(-500, -60, -2840);
        ParticleSystem.MainModule asteroidMain = asteroids.main;
        asteroidMain.simulationSpeed = 3;

        stars.transform.localPosition = new Vector3(-730, 1072, -700);
        stars.transform.localRotation = Quaternion.Euler(-90, -70.365f, 0);
        ParticleSystem.ShapeModule starShape = stars.shape;
        starShape.scale = new Vector3(0, 600, 600);

        bgPlane.localPosition = new Vector3(10, 10, 13.6f);
        mainCam.fieldOfView = 50;
        // Read before the clear flags change, so the stars camera can take over the same backdrop
        // colour.
        Color color = mainCam.backgroundColor;

        mainCam.clearFlags = CameraClearFlags.Depth;
        starsCam.clearFlags = CameraClearFlags.SolidColor;
        starsCam.backgroundColor = color;
        starsCam.depth = -3;
    }
}
