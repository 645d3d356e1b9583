// The page functions that the library's services and components call through IJSRuntime.

function toCoordinates(position) {
    return {
        latitude: position.coords.latitude,
        longitude: position.coords.longitude,
        altitude: position.coords.altitude,
        speed: position.coords.speed
    };
}

// Always calls back once: with the position, or with the error's code (1 to 3).
window.getGeolocationCoordinates = function (dotNetRef, callbackId) {
    if (!navigator.geolocation) {
        dotNetRef.invokeMethodAsync('GetPositionError', callbackId, 2);
        return;
    }
    navigator.geolocation.getCurrentPosition(
        position => dotNetRef.invokeMethodAsync('GetPositionCallback', callbackId, toCoordinates(position)),
        error => dotNetRef.invokeMethodAsync('GetPositionError', callbackId, error.code),
        { timeout: 15000, maximumAge: 60000 });
};

window.startWatchingPosition = function (dotNetRef) {
    if (!navigator.geolocation) {
        return -1;
    }
    return navigator.geolocation.watchPosition(
        position => dotNetRef.invokeMethodAsync('OnPositionUpdated', toCoordinates(position)),
        error => dotNetRef.invokeMethodAsync('OnPositionError', error.code));
};

window.stopWatchingPosition = function (watchId) {
    navigator.geolocation?.clearWatch(watchId);
};

window.getUserAgent = function () {
    return navigator.userAgent;
};

window.isMediaDevicesSupported = function () {
    return !!navigator.mediaDevices?.getUserMedia;
};

// Returns null once the video plays, else the error's text.
window.startCameraFeed = async function (video) {
    try {
        const stream = await navigator.mediaDevices.getUserMedia({ video: { facingMode: 'environment' }, audio: false });
        video.srcObject = stream;
        video.setAttribute('playsinline', '');
        await video.play();
        return null;
    } catch (error) {
        return error.message || String(error);
    }
};

window.stopCameraFeed = function (video) {
    const stream = video?.srcObject;
    if (stream) {
        stream.getTracks().forEach(track => track.stop());
        video.srcObject = null;
    }
};

// The current frame as base64, without the data: prefix.
window.getImageData = function (video, type) {
    const canvas = document.createElement('canvas');
    canvas.width = video.videoWidth;
    canvas.height = video.videoHeight;
    canvas.getContext('2d').drawImage(video, 0, 0, canvas.width, canvas.height);
    return canvas.toDataURL(type).split(',')[1];
};
