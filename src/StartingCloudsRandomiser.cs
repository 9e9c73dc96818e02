/*
 * Scatters the starting parallax objects once. Each Clouds entry is shifted by a random x and y
 * and scaled by a random factor whose range comes from GameData. Clouds move 25 along z and
 * islands 15.
 */
using UnityEngine;

public class StartingCloudsRandomiser : MonoBehaviour
{
    #region Properties

    public GameObject[] Clouds;

    #endregion

    #region Parameters  

    float _minCloudSizeAmplifier;
    float _maxCloudSizeAmplifier;

    float _minIslandSizeAmplifier;
    float _maxIslandSizeAmplifier;

    #endregion


    #region UnityMethods

    void Start()
    {
        // The ranges must be loaded before the loop below reads them.
        _setParalaxObjectsData();

        for (int i = 0; i < Clouds.Length; i++)
        {
            // Float Range includes both ends: x moves by −15 to 45 and y by −3 to 10.
            float dx = UnityEngine.Random.Range(-15, 45f);

            float dy = UnityEngine.Random.Range(-3, 10f);


            // Every entry needs a Cloud component; other ParalaxObjectType values are left
            // unchanged.
            if (Clouds[i].GetComponent<Cloud>().Type == Cloud.ParalaxObjectType.Cloud)
            {
                Clouds[i].transform.position += new Vector3(dx, dy, 25);
                // Multiplies the existing scale, e.g. factor 1.5 on scale 2 gives 3.
                Clouds[i].transform.localScale *= UnityEngine.Random.Range(_minCloudSizeAmplifier, _maxCloudSizeAmplifier);
            }
            else if (Clouds[i].GetComponent<Cloud>().Type == Cloud.ParalaxObjectType.Island)
            {
                Clouds[i].transform.position += new Vector3(dx, dy, 15);
                Clouds[i].transform.localScale *= UnityEngine.Random.Range(_minIslandSizeAmplifier, _maxIslandSizeAmplifier);
            }
        }

      
        
    }

    #endregion


    #region Methods

    void _setParalaxObjectsData()
    {
        _minCloudSizeAmplifier = GameData.Instance.Paralax.MinCloudSizeAmplifier;
        _maxCloudSizeAmplifier = GameData.Instance.Paralax.MaxCloudSizeAmplifier;
        _minIslandSizeAmplifier = GameData.Instance.Paralax.MinIslandSizeAmplifier;
        _maxIslandSizeAmplifier = GameData.Instance.Paralax.MaxIslandSizeAmplifier;
    }


    #endregion

}
