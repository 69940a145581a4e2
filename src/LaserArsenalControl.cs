/*
 * Pools a fixed set of laser instances under this object and fires them with settings copied from
 * a template laser. Start instantiates all of them and subscribes to each one's stop event, which
 * moves that laser from the active list back to the inactive one. Each shot takes the first
 * inactive laser, copies the template's writable public properties onto it by reflection and calls
 * Shoot. Data assets and a default laser feed the template rather than the shots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Events;

public class LaserArsenalControl : MonoBehaviour
{
    [SerializeField]
    GameObject LaserPrefab;

    /// <summary>
    /// Capacity only; lasers move between these two lists when shot and when stopped.
    /// </summary>
    List<LaserControl> _inactiveLasers = new(_maxLasers);
    List<LaserControl> _activeLasers = new(_maxLasers);
    const int _maxLasers = 32;

    [SerializeField]
    LaserControl _templateLaser;
    public LaserControl TemplateLaser => _templateLaser;

    [SerializeField]
    LaserControl _defaultLaser;

    #region UNITY_FUNCTIONS
    void Start()
    {
        for (int i = 0; i < _maxLasers; i++)
        {
            var laser = Instantiate(LaserPrefab, transform).GetComponent<LaserControl>();
            _inactiveLasers.Add(laser);
            laser.OnLaserStopped.AddListener(ReturnLaserToInactive);
        }
    }
    #endregion
    #region LaserSpawningAndReturning
    LaserControl TryGetLaser()
    {
        if (_inactiveLasers.Count == 0)
        {
            return null;
        }


        var laser = _inactiveLasers[0];
        _inactiveLasers.RemoveAt(0);
        _activeLasers.Add(laser);
        return laser;
    }
    void ReturnLaserToInactive(LaserControl laserControl)
    {
        _activeLasers.Remove(laserControl);
        _inactiveLasers.Add(laserControl);
    }
    #endregion

    #region LaserSetterExtern
    /// <summary>
    /// Reference-typed values such as the tag lists are assigned, not cloned, so shot lasers share
    /// the template's lists. The VFX-backed properties are read from the source's graph and written
    /// into the target's. Skipping name lets each pooled object keep its own name.
    /// </summary>
    void CopyLaserProperties(LaserControl sourceLaser, LaserControl targetLaser)
    {
        PropertyInfo[] properties = typeof(LaserControl).GetProperties();
        foreach (PropertyInfo property in properties.Where(p => p.CanWrite))
        {
            // Skip the "name" property
            if (property.Name == "name")
            {
                continue;
            }

            // Skip the "OnLaserStopped" property
            if (property.Name == "OnLaserStopped")
            {
                continue;
            }

            property.SetValue(targetLaser, property.GetValue(sourceLaser, null), null);
        }
    }
    void SetFromTemplate(LaserControl laserControl)
    {
        CopyLaserProperties(_templateLaser, laserControl);
    }

    public void SetDefaultValues()
    {
        CopyLaserProperties(_defaultLaser, _templateLaser);
    }

    #endregion
    #region LaserSetter
    /// <summary>
    /// The asset sets neither Angle nor Length; they come from the default laser when resetting
    /// first and otherwise stay unchanged.
    /// </summary>
    public void LoadFromDataAsset(LaserParameters laserParameters, bool resetToDefaultfirst = true)
    {
        if (resetToDefaultfirst)
        {
            SetDefaultValues();
        }
        TemplateLaser.LoadFromDataAsset(laserParameters);
    }
    #endregion

    #region LaserShooters
    public LaserControl ShootLaser()
    {
        var laser = TryGetLaser();
        if (!laser)
        {
            return null;
        }

        SetFromTemplate(laser);
        laser.Shoot();

        return laser;
    }

    /// <summary>
    /// All-or-nothing: with fewer free lasers than count, nothing fires and null is returned.
    /// Angles step from the template's own: count 4 from 0 gives 90, 180, 270 and 360, after which
    /// the template angle is restored. A count of 0 returns an empty list.
    /// </summary>
    public List<LaserControl> ShootLasersRegularOffset(int count)
    {
        if (_inactiveLasers.Count < count)
        {
            return null;
        }

        var list = new List<LaserControl>();

        float oldAngle = _templateLaser.Angle;
        float deltaAngle = 360f / count;
        for (int i = 0; i < count; i++)
        {
            _templateLaser.Angle += deltaAngle;
            list.Add(ShootLaser());
        }
        _templateLaser.Angle = oldAngle;
        return list;
    }
    #endregion
}
