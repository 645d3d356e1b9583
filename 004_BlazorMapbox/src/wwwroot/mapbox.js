// The JS side of Blazor.Mapbox's MapboxMap: one Mapbox GL JS map per element id, driven by the
// C# component through these functions.
const maps = new Map();

export function create(id, dotNetRef, accessToken, options) {
    mapboxgl.accessToken = accessToken;
    const map = new mapboxgl.Map({
        container: id,
        style: options.style,
        center: options.center,
        zoom: options.zoom
    });
    maps.set(id, map);
    map.once('load', () => dotNetRef.invokeMethodAsync('OnLoadCallback'));
    map.__dotNetRef = dotNetRef;
}

export function addListener(id, eventType, callbackRef, withArgs) {
    maps.get(id).on(eventType, e => withArgs
        ? callbackRef.invokeMethodAsync('Invoke', JSON.stringify({
            lngLat: e.lngLat ? { lng: e.lngLat.lng, lat: e.lngLat.lat } : null,
            point: e.point ? { x: e.point.x, y: e.point.y } : null
        }))
        : callbackRef.invokeMethodAsync('InvokeWithoutArgs'));
}

export function addGeocoder(id, containerId, accessToken) {
    const map = maps.get(id);
    const container = document.getElementById(containerId);
    if (!container) {
        return;
    }
    container.replaceChildren();
    const geocoder = new MapboxGeocoder({ accessToken: accessToken, mapboxgl: mapboxgl });
    container.appendChild(geocoder.onAdd(map));
    geocoder.on('result', e => map.__dotNetRef.invokeMethodAsync('OnGeoCodeCallback',
        JSON.stringify({ geometry: e.result.geometry })));
}

export function resize(id) {
    maps.get(id).resize();
}

export function getZoom(id) {
    return maps.get(id).getZoom();
}

export function getCenter(id) {
    const center = maps.get(id).getCenter();
    return { lng: center.lng, lat: center.lat };
}

export function queryRenderedFeatures(id, at, isLngLat, layers) {
    const map = maps.get(id);
    // Mapbox refuses a query that names a layer the style does not hold.
    const options = { layers: (layers || []).filter(l => map.getLayer(l)) };
    if (options.layers.length === 0) {
        return '[]';
    }
    const features = at === null
        ? map.queryRenderedFeatures(options)
        : map.queryRenderedFeatures(isLngLat ? map.project(at) : at, options);
    return JSON.stringify(features.map(f => ({ type: 'Feature', geometry: f.geometry, properties: f.properties })));
}

export function waitForStyleLoaded(id) {
    const map = maps.get(id);
    if (map.isStyleLoaded()) {
        return Promise.resolve();
    }
    return new Promise(resolve => map.once('style.load', () => resolve()));
}

export function addJsonSource(id, sourceId, geoJson) {
    const map = maps.get(id);
    const data = JSON.parse(geoJson);
    const source = map.getSource(sourceId);
    if (source) {
        source.setData(data);
    } else {
        map.addSource(sourceId, { type: 'geojson', data: data });
    }
}

export function addSource(id, sourceId, source) {
    const map = maps.get(id);
    if (!map.getSource(sourceId)) {
        map.addSource(sourceId, source);
    }
}

export function addLayer(id, styleJson, enableCursorPointer, beforeId) {
    const map = maps.get(id);
    const layer = JSON.parse(styleJson);
    if (map.getLayer(layer.id)) {
        map.removeLayer(layer.id);
    }
    map.addLayer(layer, beforeId && map.getLayer(beforeId) ? beforeId : undefined);
    if (enableCursorPointer) {
        map.on('mouseenter', layer.id, () => map.getCanvas().style.cursor = 'pointer');
        map.on('mouseleave', layer.id, () => map.getCanvas().style.cursor = '');
    }
}

export function removeLayers(id, layerIds) {
    const map = maps.get(id);
    layerIds.filter(l => map.getLayer(l)).forEach(l => map.removeLayer(l));
}

export function removeSources(id, sourceIds) {
    const map = maps.get(id);
    sourceIds.filter(s => map.getSource(s)).forEach(s => map.removeSource(s));
}

export function addImage(id, url, imageId, options) {
    const map = maps.get(id);
    return new Promise((resolve, reject) => map.loadImage(url, (error, image) => {
        if (error) {
            reject(error);
            return;
        }
        if (!map.hasImage(imageId)) {
            map.addImage(imageId, image, options ? JSON.parse(options) : undefined);
        }
        resolve();
    }));
}

export function setStyle(id, style) {
    maps.get(id).setStyle(style);
}

export function flyTo(id, center, zoom, duration) {
    maps.get(id).flyTo({ center: center, zoom: zoom, duration: duration });
}

export function remove(id) {
    const map = maps.get(id);
    if (map) {
        map.remove();
        maps.delete(id);
    }
}
