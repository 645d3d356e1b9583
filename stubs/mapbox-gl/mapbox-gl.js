// Renderer stand-in for Mapbox GL JS and the Mapbox geocoder, which are served from Mapbox's
// servers and can't be had here. It defines the `mapboxgl` and `MapboxGeocoder` globals with the
// members Blazor.Mapbox's module calls: a Web Mercator map drawn plainly on a canvas that keeps
// sources, layers and images, draws region polygons and site points (a disc per symbol, coloured
// by its band, with its text), fires the map's events, and answers queryRenderedFeatures from the
// data it holds. A vector source is read from the GeoJSON file its url names. The geocoder
// searches the names of the features in the map's vector sources.
(function () {
    const TILE = 512;
    const BANDS = ['#9e9e9e', '#2e7d32', '#7cb342', '#fdd835', '#fb8c00', '#e53935', '#ffffff'];

    function mercator(lng, lat, zoom) {
        const scale = TILE * Math.pow(2, zoom);
        const sin = Math.sin(lat * Math.PI / 180);
        return { x: (lng + 180) / 360 * scale, y: (0.5 - Math.log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * scale };
    }

    function inverse(x, y, zoom) {
        const scale = TILE * Math.pow(2, zoom);
        const n = Math.PI - 2 * Math.PI * y / scale;
        return { lng: x / scale * 360 - 180, lat: 180 / Math.PI * Math.atan(Math.sinh(n)) };
    }

    // The style expressions the library's layers use: get, match, concat, to-number, in, !, literal.
    function evaluate(expr, props) {
        if (!Array.isArray(expr)) return expr;
        const [op, ...args] = expr;
        switch (op) {
            case 'get': return props ? props[args[0]] : undefined;
            case 'literal': return args[0];
            case 'concat': return args.map(a => evaluate(a, props)).join('');
            case 'to-number': return Number(evaluate(args[0], props));
            case '!': return !evaluate(args[0], props);
            case 'in': return (evaluate(args[1], props) || []).includes(evaluate(args[0], props));
            case 'match': {
                const input = evaluate(args[0], props);
                for (let i = 1; i + 1 < args.length; i += 2) {
                    const label = args[i];
                    if (Array.isArray(label) ? label.includes(input) : label === input) return evaluate(args[i + 1], props);
                }
                return evaluate(args[args.length - 1], props);
            }
            default: return undefined;
        }
    }

    function features(data) {
        if (!data) return [];
        return data.type === 'FeatureCollection' ? data.features : [data];
    }

    function rings(geometry) {
        if (geometry.type === 'Polygon') return geometry.coordinates;
        if (geometry.type === 'MultiPolygon') return geometry.coordinates.flat();
        return [];
    }

    function inside(point, ring) {
        let hit = false;
        for (let i = 0, j = ring.length - 1; i < ring.length; j = i++) {
            const [xi, yi] = ring[i], [xj, yj] = ring[j];
            if ((yi > point.y) !== (yj > point.y) && point.x < (xj - xi) * (point.y - yi) / (yj - yi) + xi) hit = !hit;
        }
        return hit;
    }

    class Evented {
        constructor() { this._handlers = []; }
        on(type, layerOrHandler, handler) {
            const layer = handler ? layerOrHandler : null;
            this._handlers.push({ type, layer, handler: handler || layerOrHandler });
            return this;
        }
        once(type, handler) {
            const entry = { type, layer: null, once: true, handler };
            this._handlers.push(entry);
            return this;
        }
        off(type, handler) {
            this._handlers = this._handlers.filter(h => !(h.type === type && h.handler === handler));
            return this;
        }
        fire(type, event = {}) {
            for (const h of this._handlers.filter(h => h.type === type && !h.layer)) {
                if (h.once) this.off(type, h.handler);
                h.handler({ type, target: this, ...event });
            }
        }
    }

    class GeoJSONSource {
        constructor(data) { this.type = 'geojson'; this._data = data; this.map = null; }
        setData(data) { this._data = data; this.map?._redraw(); return this; }
    }

    class Map extends Evented {
        constructor(options) {
            super();
            this._container = typeof options.container === 'string' ? document.getElementById(options.container) : options.container;
            this._canvas = document.createElement('canvas');
            this._canvas.className = 'mapboxgl-canvas';
            this._canvas.style.cssText = 'width:100%;height:100%;display:block;touch-action:none';
            this._container.appendChild(this._canvas);
            this._center = { lng: options.center[0], lat: options.center[1] };
            this._zoom = options.zoom ?? 0;
            this._images = {};
            this._setStyle(options.style);
            this._bindMouse();
            new ResizeObserver(() => this.resize()).observe(this._container);
            setTimeout(() => { this.resize(); this.fire('style.load'); this.fire('load'); }, 0);
        }

        _setStyle(style) {
            this._style = style || '';
            this._sources = {};
            this._layers = [];
            this._styleLoaded = true;
        }

        setStyle(style) {
            this._setStyle(style);
            this._redraw();
            setTimeout(() => this.fire('style.load'), 0);
            return this;
        }

        isStyleLoaded() { return this._styleLoaded; }
        getCanvas() { return this._canvas; }
        getZoom() { return this._zoom; }
        getCenter() { return { lng: this._center.lng, lat: this._center.lat }; }

        resize() {
            const rect = this._container.getBoundingClientRect();
            this._canvas.width = Math.max(1, rect.width);
            this._canvas.height = Math.max(1, rect.height);
            this._redraw();
            return this;
        }

        project(lngLat) {
            const [lng, lat] = Array.isArray(lngLat) ? lngLat : [lngLat.lng, lngLat.lat];
            const c = mercator(this._center.lng, this._center.lat, this._zoom), p = mercator(lng, lat, this._zoom);
            return { x: p.x - c.x + this._canvas.width / 2, y: p.y - c.y + this._canvas.height / 2 };
        }

        unproject(point) {
            const [x, y] = Array.isArray(point) ? point : [point.x, point.y];
            const c = mercator(this._center.lng, this._center.lat, this._zoom);
            return inverse(c.x + x - this._canvas.width / 2, c.y + y - this._canvas.height / 2, this._zoom);
        }

        jumpTo(options) {
            const zoomed = options.zoom !== undefined && options.zoom !== this._zoom;
            if (options.center) this._center = Array.isArray(options.center) ? { lng: options.center[0], lat: options.center[1] } : options.center;
            if (options.zoom !== undefined) this._zoom = options.zoom;
            this._redraw();
            if (zoomed) this.fire('zoomend');
            this.fire('moveend');
            return this;
        }

        // Moves straight to the view once the duration has passed.
        flyTo(options) {
            setTimeout(() => this.jumpTo(options), Math.min(options.duration ?? 0, 300));
            return this;
        }

        addSource(id, source) {
            if (this._sources[id]) throw new Error(`There is already a source with ID "${id}".`);
            let data = source.data;
            if (source.type === 'vector') {
                const request = new XMLHttpRequest();
                request.open('GET', source.url, false);
                request.send();
                data = JSON.parse(request.responseText);
            }
            const created = new GeoJSONSource(data);
            created.type = source.type;
            created.map = this;
            this._sources[id] = created;
            this._redraw();
            return this;
        }

        getSource(id) { return this._sources[id]; }

        removeSource(id) {
            if (this._layers.some(l => l.source === id)) throw new Error(`Source "${id}" cannot be removed while a layer uses it.`);
            delete this._sources[id];
            this._redraw();
            return this;
        }

        addLayer(layer, beforeId) {
            if (this.getLayer(layer.id)) throw new Error(`Layer with id "${layer.id}" already exists on this map`);
            if (!this._sources[layer.source]) throw new Error(`Source "${layer.source}" not found`);
            const index = beforeId ? this._layers.findIndex(l => l.id === beforeId) : -1;
            this._layers.splice(index < 0 ? this._layers.length : index, 0, layer);
            this._redraw();
            return this;
        }

        getLayer(id) { return this._layers.find(l => l.id === id); }

        removeLayer(id) {
            this._layers = this._layers.filter(l => l.id !== id);
            this._redraw();
            return this;
        }

        loadImage(url, callback) {
            const image = new Image();
            image.onload = () => callback(null, image);
            image.onerror = () => callback(new Error(`Could not load image ${url}`));
            image.src = url;
        }

        addImage(id, image) { this._images[id] = image; return this; }
        hasImage(id) { return id in this._images; }

        remove() { this._canvas.remove(); this._handlers = []; }

        _visible(layer) {
            return (layer.minzoom === undefined || this._zoom >= layer.minzoom) && (layer.maxzoom === undefined || this._zoom < layer.maxzoom);
        }

        _layerFeatures(layer) {
            const source = this._sources[layer.source];
            return features(source?._data).filter(f => f.geometry && (!layer.filter || evaluate(layer.filter, f.properties)));
        }

        queryRenderedFeatures(pointOrOptions, maybeOptions) {
            const point = Array.isArray(pointOrOptions) || pointOrOptions?.x !== undefined ? pointOrOptions : null;
            const options = (point ? maybeOptions : pointOrOptions) || {};
            const at = point ? (Array.isArray(point) ? { x: point[0], y: point[1] } : point) : null;
            const layers = this._layers.filter(l => this._visible(l) && (!options.layers || options.layers.includes(l.id))).reverse();
            const found = [];
            for (const layer of layers) {
                for (const feature of this._layerFeatures(layer)) {
                    if (this._hit(feature, at)) found.push({ ...feature, layer: { id: layer.id } });
                }
            }
            return found;
        }

        _hit(feature, at) {
            const { width, height } = this._canvas;
            if (feature.geometry.type === 'Point') {
                if (!feature.geometry.coordinates.length) return false;
                const p = this.project(feature.geometry.coordinates);
                return at ? Math.hypot(p.x - at.x, p.y - at.y) <= 12 : p.x >= 0 && p.y >= 0 && p.x <= width && p.y <= height;
            }
            const projected = rings(feature.geometry).map(ring => ring.map(c => { const p = this.project(c); return [p.x, p.y]; }));
            if (at) return projected.some(ring => inside(at, ring));
            return projected.some(ring => ring.some(([x, y]) => x >= 0 && y >= 0 && x <= width && y <= height))
                || projected.some(ring => inside({ x: width / 2, y: height / 2 }, ring));
        }

        _redraw() {
            if (this._frame) return;
            this._frame = requestAnimationFrame(() => { this._frame = null; this._draw(); });
        }

        _draw() {
            const ctx = this._canvas.getContext('2d');
            const dark = /dark|night/.test(this._style);
            ctx.fillStyle = dark ? '#263238' : /satellite/.test(this._style) ? '#5d6d4e' : '#eef0ea';
            ctx.fillRect(0, 0, this._canvas.width, this._canvas.height);
            for (const layer of this._layers.filter(l => this._visible(l))) {
                const paint = layer.paint || {}, layout = layer.layout || {};
                const drawn = this._layerFeatures(layer)
                    .map(f => ({ f, key: Number(evaluate(layout['symbol-sort-key'], f.properties)) || 0 }))
                    .sort((a, b) => a.key - b.key);
                for (const { f } of drawn) {
                    if (layer.type === 'fill') this._drawFill(ctx, f, paint, dark);
                    else if (f.geometry.type === 'Point' && f.geometry.coordinates.length) this._drawPoint(ctx, layer, f, paint, layout);
                }
            }
        }

        _drawFill(ctx, feature, paint, dark) {
            ctx.beginPath();
            for (const ring of rings(feature.geometry)) {
                ring.forEach((c, i) => { const p = this.project(c); i ? ctx.lineTo(p.x, p.y) : ctx.moveTo(p.x, p.y); });
                ctx.closePath();
            }
            ctx.globalAlpha = paint['fill-opacity'] ?? 1;
            ctx.fillStyle = evaluate(paint['fill-color'], feature.properties) || '#0080ff';
            ctx.fill();
            ctx.globalAlpha = 1;
            ctx.strokeStyle = dark ? '#b0bec5' : '#37474f';
            ctx.stroke();
            const name = feature.properties?.name;
            if (name) {
                const [x0, y0, x1, y1] = rings(feature.geometry)[0].reduce(([a, b, c, d], [x, y]) => [Math.min(a, x), Math.min(b, y), Math.max(c, x), Math.max(d, y)], [180, 90, -180, -90]);
                const p = this.project([(x0 + x1) / 2, y1]);
                ctx.fillStyle = dark ? '#eceff1' : '#263238';
                ctx.font = '13px sans-serif';
                ctx.textAlign = 'center';
                ctx.fillText(name, p.x, p.y + 16);
            }
        }

        _drawPoint(ctx, layer, feature, paint, layout) {
            const p = this.project(feature.geometry.coordinates);
            if (layer.type === 'circle') {
                ctx.beginPath();
                ctx.arc(p.x, p.y, paint['circle-radius'] ?? 5, 0, 2 * Math.PI);
                ctx.fillStyle = paint['circle-color'] ?? 'blue';
                ctx.fill();
                return;
            }
            const icon = String(evaluate(layout['icon-image'], feature.properties) ?? '');
            const band = Number((icon.match(/\d+/) || ['0'])[0]);
            const text = evaluate(layout['text-field'], feature.properties);
            ctx.globalAlpha = paint['icon-opacity'] ?? 1;
            ctx.beginPath();
            ctx.arc(p.x, p.y, 8, 0, 2 * Math.PI);
            ctx.fillStyle = icon.endsWith('grey') ? `hsl(0,0%,${15 + band * 12}%)` : BANDS[band] || '#1e88e5';
            ctx.fill();
            ctx.strokeStyle = '#212121';
            ctx.stroke();
            ctx.globalAlpha = 1;
            if (text) {
                ctx.font = 'bold 12px sans-serif';
                ctx.textAlign = 'center';
                ctx.fillStyle = '#fffde7';
                const width = ctx.measureText(text).width + 8;
                ctx.fillRect(p.x - width / 2, p.y - 28, width, 16);
                ctx.fillStyle = '#212121';
                ctx.fillText(text, p.x, p.y - 16);
            }
        }

        // Drag pans, the wheel zooms; a press and release fire mousedown, mouseup and moveend.
        _bindMouse() {
            const canvas = this._canvas;
            const eventAt = e => {
                const rect = canvas.getBoundingClientRect();
                const point = { x: e.clientX - rect.left, y: e.clientY - rect.top };
                return { point, lngLat: this.unproject(point), originalEvent: e };
            };
            let drag = null;
            canvas.addEventListener('pointerdown', e => {
                drag = { x: e.clientX, y: e.clientY, center: this._center };
                canvas.setPointerCapture(e.pointerId);
                this.fire('mousedown', eventAt(e));
            });
            canvas.addEventListener('pointermove', e => {
                if (!drag) return;
                const c = mercator(drag.center.lng, drag.center.lat, this._zoom);
                this._center = inverse(c.x - (e.clientX - drag.x), c.y - (e.clientY - drag.y), this._zoom);
                this._redraw();
            });
            canvas.addEventListener('pointerup', e => {
                drag = null;
                this.fire('mouseup', eventAt(e));
                this.fire('moveend');
            });
            canvas.addEventListener('wheel', e => {
                e.preventDefault();
                this.jumpTo({ zoom: Math.max(0, Math.min(20, this._zoom - Math.sign(e.deltaY) * 0.5)) });
            }, { passive: false });
        }
    }

    window.mapboxgl = { Map, accessToken: '' };

    window.MapboxGeocoder = class MapboxGeocoder extends Evented {
        constructor(options) { super(); this._options = options; }

        onAdd(map) {
            this._map = map;
            const root = document.createElement('div');
            root.className = 'mapboxgl-ctrl-geocoder';
            root.style.cssText = 'position:relative';
            const input = document.createElement('input');
            input.type = 'text';
            input.placeholder = 'Search';
            input.className = 'mapboxgl-ctrl-geocoder--input';
            input.style.cssText = 'width:100%;padding:6px;box-sizing:border-box';
            const list = document.createElement('ul');
            list.className = 'suggestions';
            list.style.cssText = 'position:absolute;z-index:10;list-style:none;margin:0;padding:0;background:white;width:100%;box-shadow:0 2px 4px #0004';
            input.addEventListener('input', () => {
                list.replaceChildren(...this._search(input.value).map(f => {
                    const item = document.createElement('li');
                    item.textContent = f.properties.name;
                    item.style.cssText = 'padding:6px;cursor:pointer';
                    item.addEventListener('click', () => { input.value = f.properties.name; list.replaceChildren(); this._choose(f); });
                    return item;
                }));
            });
            root.append(input, list);
            return root;
        }

        _search(text) {
            const query = text.trim().toLowerCase();
            if (!query) return [];
            return Object.values(this._map._sources).filter(s => s.type === 'vector')
                .flatMap(s => features(s._data))
                .filter(f => String(f.properties?.name ?? '').toLowerCase().includes(query));
        }

        _choose(feature) {
            const coordinates = rings(feature.geometry)[0];
            const lng = coordinates.reduce((a, c) => a + c[0], 0) / coordinates.length;
            const lat = coordinates.reduce((a, c) => a + c[1], 0) / coordinates.length;
            this._map.flyTo({ center: [lng, lat], zoom: Math.max(this._map.getZoom(), 11) });
            this.fire('result', { result: { place_name: feature.properties.name, geometry: { type: 'Point', coordinates: [lng, lat] } } });
        }
    };
})();
