// The culture that the guest app's language switch chose, kept across reloads.
window.blazorCulture = {
    get: () => window.localStorage['BlazorCulture'],
    set: (value) => window.localStorage['BlazorCulture'] = value
};

// The browser side of JSHelperProxy.
window.Helper = (function () {
    let signature = null;

    // The carousels of the house information: the arrows and dots switch between the pictures.
    function InitCarousel() {
        document.querySelectorAll('.carousel').forEach(carousel => {
            if (carousel.dataset.initialized) {
                return;
            }
            carousel.dataset.initialized = 'true';
            carousel.addEventListener('click', event => {
                const control = event.target.closest('[data-slide], [data-slide-to]');
                if (!control) {
                    return;
                }
                event.preventDefault();
                const items = Array.from(carousel.querySelectorAll('.carousel-item'));
                const current = items.findIndex(item => item.classList.contains('active'));
                let next = control.dataset.slideTo !== undefined ? Number(control.dataset.slideTo)
                    : current + (control.dataset.slide === 'next' ? 1 : -1);
                next = (next + items.length) % items.length;
                items.forEach((item, index) => item.classList.toggle('active', index === next));
                carousel.querySelectorAll('.carousel-indicators li').forEach((dot, index) => dot.classList.toggle('active', index === next));
            });
        });
    }

    // Stand-in for a map renderer, which is not part of this project: it shows the coordinates.
    function DrawMap(latitude, longitude) {
        const map = document.getElementById('map');
        if (map) {
            map.textContent = latitude + ', ' + longitude;
        }
    }

    // The signature canvas: drawn on with the mouse, a pen or a finger.
    function InitSignature() {
        const canvas = document.getElementById('Canvas_Unterschrift');
        if (!canvas) {
            return;
        }
        const context = canvas.getContext('2d');
        context.lineWidth = 2;
        context.lineCap = 'round';
        let drawing = false;
        const point = event => {
            const rect = canvas.getBoundingClientRect();
            return [(event.clientX - rect.left) * canvas.width / rect.width, (event.clientY - rect.top) * canvas.height / rect.height];
        };
        canvas.addEventListener('pointerdown', event => {
            drawing = true;
            canvas.setPointerCapture(event.pointerId);
            context.beginPath();
            context.moveTo(...point(event));
        });
        canvas.addEventListener('pointermove', event => {
            if (drawing) {
                context.lineTo(...point(event));
                context.stroke();
            }
        });
        canvas.addEventListener('pointerup', () => drawing = false);
        canvas.style.touchAction = 'none';
        signature = canvas;
    }

    function GetSignature(elementId) {
        const canvas = document.getElementById(elementId);
        return canvas ? canvas.toDataURL() : '';
    }

    function ClearSignature() {
        if (signature) {
            signature.getContext('2d').clearRect(0, 0, signature.width, signature.height);
        }
    }

    // Stand-in for the payment provider's checkout, which is not part of this project: it lists the
    // payment methods it is given, and choosing one returns to the guest app's payment route as the
    // provider would, with a redirectResult.
    function InitializeAdyen(testAccount, paymentMethodsResponse, reservationId, hotelId, language, amount, currency) {
        const container = document.getElementById('component-container');
        if (!container) {
            return;
        }
        container.innerHTML = '';
        let methods = [];
        try {
            methods = JSON.parse(paymentMethodsResponse).paymentMethods || [];
        } catch (e) {
        }
        methods.forEach(method => {
            const button = document.createElement('button');
            button.type = 'button';
            button.textContent = method.name + ' – ' + amount + ' ' + currency;
            button.addEventListener('click', () => window.location.href = '/Home/' + hotelId + '/' + reservationId +
                '/Payment/true/' + encodeURIComponent(method.type) + '?redirectResult=' + encodeURIComponent(method.type + '-' + Date.now()));
            container.appendChild(button);
        });
    }

    return { InitCarousel, DrawMap, InitSignature, GetSignature, ClearSignature, InitializeAdyen };
})();

// Collapsible groups and drop-down menus marked up with data-toggle (the chat list's filter menu with data-bs-toggle).
document.addEventListener('click', event => {
    const toggle = event.target.closest('[data-toggle], [data-bs-toggle]');
    const kind = toggle ? toggle.dataset.toggle || toggle.dataset.bsToggle : null;
    document.querySelectorAll('.dropdown-menu.show').forEach(menu => {
        if (kind !== 'dropdown' || menu.parentElement !== toggle.parentElement) {
            menu.classList.remove('show');
        }
    });
    if (kind === 'collapse') {
        document.querySelectorAll(toggle.dataset.target).forEach(element => element.classList.toggle('show'));
    } else if (kind === 'dropdown') {
        const menu = toggle.parentElement.querySelector('.dropdown-menu');
        if (menu) {
            menu.classList.toggle('show');
        }
    }
});
