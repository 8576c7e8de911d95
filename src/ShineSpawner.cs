/*
 * Spawns a Shine prefab every spawnInterval seconds at a random point inside the main camera's
 * view, kept screenMargin away from each edge.
 */
using UnityEngine;

public class ShineSpawner : MonoBehaviour
{
    public GameObject shinePrefab;
    public float spawnInterval = 2f;
    [Range(0f, 0.5f)] public float screenMargin = 0.1f;
    float timer;

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= spawnInterval)
        {
            SpawnShine();
            // Resetting to zero drops any time that ran past the interval.
            timer = 0f;
        }
    }

    void SpawnShine()
    {
        Camera cam = Camera.main;
        if (cam == null)
            return;

        float zDist = 0f;
        // For a perspective camera, the camera's z distance places the viewport points on the
        // world z = 0 plane where sparkles spawn.
        if (!cam.orthographic)
            zDist = Mathf.Abs(cam.transform.position.z);

        // Prevod viewport (0-1) na world pozici
        Vector3 min = cam.ViewportToWorldPoint(new Vector3(screenMargin, screenMargin, zDist));
        // With a margin of 0.1, spawns fall in the middle 80% of the view on each axis.
        Vector3 max = cam.ViewportToWorldPoint(new Vector3(1f - screenMargin, 1f - screenMargin, zDist));

        float randomX = Random.Range(min.x, max.x);
        float randomY = Random.Range(min.y, max.y);

        Vector3 spawnPosition = new Vector3(randomX, randomY, 0f);
        Instantiate(shinePrefab, spawnPosition, Quaternion.identity);
    }
}
